/*
 * Table cell for one skill: SetConfig stores the config and fills the icon, corner sprite, name
 * and description from it.
 */
using UnityEngine.UI;
using UnityEngine;

public class RoleBookSkillItem : TableViewCell
{
    public UIImage Icon;
    public UIImage Element;
    public UIImage SkillType;

    public UIText SkillName;
    public UIText SkillInfo;

    private ISkillConfig mConfig;
    private RoleModel mRoleModel;

    public void SetConfig(ISkillConfig config, RoleModel model)
    {
        mRoleModel = model;
        mConfig = config;
        SetConfig();
    }

    private void SetConfig()
    {
        Icon.spriteInfo = mConfig.GetSkillSprite();
        // Only role and trump skills carry an element, read after casting to SkillConfig; other
        // skill types hide the Element image.
        if (mConfig.ConfigType == SkillConfigType.RoleSkill || mConfig.ConfigType == SkillConfigType.TrumpSkill)
        {
            Element.enabled = true;
            Element.spriteInfo = (mConfig as SkillConfig).GetElementIcon();
        }
        else
        {
            Element.enabled = false;
        }
        SkillType.spriteInfo = mConfig.GetCornerSprite();
        SkillName.text = mConfig.GetSkillName();
        SkillInfo.text = mConfig.GetDescription();
    }
}
