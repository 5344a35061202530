/*
 * Fills an icon, name and description from either a skill config or a sub-skill config. A null
 * config logs a warning and leaves whatever was shown before.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoCell : MonoBehaviour
{
    public UIImage Icon;
    public UIText Name;
    public UIText Remark;

    public void SetSkillConfig(SkillConfig config)
    {
        if (config == null)
        {
            Utils.LogWarning("SkillConfig is null");
            return;
        }
        Icon.spriteInfo = config.GetBigIcon();
        Name.text = config.skill_name;
        Remark.text = config.description;
    }

    public void SetCharaAttrConfig(SubSkillConfig config)
    {
        if (config == null)
        {
            Utils.LogWarning("SubSkillConfig is null");
            return;
        }
        Icon.spriteInfo = config.GetBigIcon();
        // The sub-skill title comes from its name field, where the skill path uses skill_name.
        Name.text = config.name;
        Remark.text = config.description;
    }
}
