/*
 * Shows a skill's icon sprite taken from its SkillConfig and resizes the image to that sprite's
 * native size.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigSkillIcon : MonoBehaviour
{
    public UIImage Icon;
    void Start()
    {

    }

    void Update()
    {
    }

    public void SetSkillConfig(SkillConfig config)
    {
        Icon.spriteInfo = config.GetIcon();
        Icon.SetNativeSize();
    }
}
