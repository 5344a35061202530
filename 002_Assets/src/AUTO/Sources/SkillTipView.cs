/*
 * Dialog tip for a skill, placed next to a given RectTransform. SetSkillTip records the skill and
 * optional role, positions the panel and arrow, and then fills in the texts, sprites and lock
 * state. Positioning puts the panel above or below the anchor depending on which half the anchor
 * is in. It keeps the panel within the design width unless a fixed x is given.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillTipView : ViewController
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
    RoleModel role;
    public override AidViewType MyAidType => AidViewType.None;

    public override ViewQueue MyViewQueue => ViewQueue.DialogView;

    public void SetSkillTip(ISkillConfig config, RectTransform tipTrans, float fixedX = 1334, RoleModel model = null)
    {
        _config = config;
        role = model;
        SetPosition(tipTrans, fixedX);
        SetSkillTipInfo();
    }

    void SetSkillTipInfo()
    {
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
            SkillOpenText.text = _config.GetConditionText(role);
        }
    }

    void SetPosition(RectTransform tipTrans, float fixedX = 1334)
    {
        if (!isActiveAndEnabled)
        {
            gameObject.SetActiveEx(true);
        }
        // The anchor's world position is converted into this view's local space, so pos is
        // measured from the view's origin.
        Vector2 pos = transform.GetComponent<RectTransform>().InverseTransformPoint(tipTrans.position);

        Vector2 arrowPos = new Vector2(0, 110);
        Vector3 scale = Vector3.one;
        arrowPos.x = pos.x;
        // An anchor above the centre gets the panel below it, offset by half the anchor and panel
        // heights, with the arrow at y 110 flipped vertically. Otherwise the panel goes above the
        // anchor and the arrow sits at y -110.
        if (pos.y > 0)
        {
            pos.y -= (tipTrans.rect.height + TransPar.sizeDelta.y) * 0.5f;
            scale.y = -1;
        }
        else
        {
            pos.y += (tipTrans.rect.height + TransPar.sizeDelta.y) * 0.5f;
            arrowPos.y = -110;
        }

        // Example: with a design width of 1200 and a panel width of 400, maxX is 400. An anchor at
        // x 500 clamps the panel to 400 and puts the arrow at x 100.
        float maxX = 0.5f * Utils.DesignWidth - TransPar.sizeDelta.x * 0.5f;
        if (fixedX < 1334)
        {
            pos.x = fixedX;
        }
        else if (pos.x > maxX)
        {
            pos.x = maxX;
        }
        else if(pos.x < -maxX)
        {
            pos.x = -maxX;
        }

        arrowPos.x -= pos.x;
        TransPar.anchoredPosition = pos;
        ArrowTrans.anchoredPosition = arrowPos;
        ArrowTrans.localScale = scale;
    }
}
