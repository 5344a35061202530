/*
 * Page-level skill tip placed from a given position. It raises the panel by half its height above
 * pos.y and offsets the arrow so it points at pos.x. It then fills in the skill's texts and
 * sprites and shows the unlock condition when the skill is locked; HideTip deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkillTipPage : ViewController
{
    public UIImage Icon;
    public UIText SkillName;
    public UIImage SkillTypeIcon;
    public UIText SkillType;
    public UIText SkillInfo;
    public RectTransform TransPar;
    public RectTransform ArrowTrans;

    public GameObject SkillLockGo;
    public UIText SkillOpenText;

    ISkillConfig _config;

    public override AidViewType MyAidType => AidViewType.None;
    public override ViewQueue MyViewQueue => ViewQueue.ViewPage;

    public void SetSkillPage(ISkillConfig config,Vector2 pos)
    {
        _config = config;
        if (!isActiveAndEnabled)
        {
            gameObject.SetActiveEx(true);
        }
        Vector2 tipPos = TransPar.anchoredPosition;
        // Example: pos (200, 50) with a panel height of 300 and a panel x of 0 gives a panel y of
        // 200 and an arrow x of 200, since the arrow's offset is relative to the panel.
        tipPos.y = pos.y + TransPar.sizeDelta.y * 0.5f;
        TransPar.anchoredPosition = tipPos;

        Vector2 arrowPos = ArrowTrans.anchoredPosition;
        arrowPos.x = pos.x - TransPar.anchoredPosition.x;
        ArrowTrans.anchoredPosition = arrowPos;

        Icon.spriteInfo = _config.GetSkillSprite();
        SkillTypeIcon.spriteInfo = _config.GetTypeSprite();
        SkillType.text = _config.GetSkillTypeText();
        SkillInfo.text = _config.GetDescription();
        SkillName.text = _config.GetSkillName();

        if (_config.OpenState)
        {
            SkillLockGo.SetActiveEx(false);
        }
        else
        {
            SkillLockGo.SetActiveEx(true);
            // No role is passed, so the condition text is built without one.
            SkillOpenText.text = _config.GetConditionText(null);
        }
    }

    public void HideTip()
    {
        if (isActiveAndEnabled)
        {
            gameObject.SetActiveEx(false);
        }
    }
}
