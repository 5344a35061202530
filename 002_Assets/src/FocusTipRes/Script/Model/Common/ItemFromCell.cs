/*
 * Table cell that shows one item source: an icon chosen by source type, a title and subtext, and
 * either an enabled jump button or a disabled one with a tip. Pressing jump sends OnJumpCell with
 * this cell's Index up the hierarchy, so a parent view can handle it.
 */
using UnityEngine;

public class ItemFromCell : TableViewCell
{
    public static Vector2 CellSize = new Vector2(658, 150);

    public UIImage fromIcon;

    public UIText FromTitle;
    public UIText SubfromText;

    public VELDEBEXButton JumpBtn;

    public GameObject OpenTip;
    public UIText TipText;

    public SpriteInfo[] TypeSprites;

    private SourceUnit _unit;

    public void SetItemFrom(SourceUnit sourceUnit)
    {
        _unit = sourceUnit;
        // A sourceType of 1 maps to the first sprite, and values of 0 or below are clamped to it.
        int index = (int)_unit.sourceType - 1;
        if (index < 0)
        {
            index = 0;
        }
        fromIcon.spriteInfo = TypeSprites[index];
        FromTitle.text = _unit.GetTypeStr();
        SubfromText.text = _unit.GetSubTextStr();

        if (_unit.CanJump())
        {
            JumpBtn.SetEnabled(true);
            OpenTip.SetActiveEx(false);
        }
        else
        {
            JumpBtn.SetEnabled(false);
            OpenTip.SetActiveEx(true);
            TipText.text = _unit.GetTipText();
        }
    }
    /// <summary>
    /// 跳转
    /// </summary>
    public void OnJump()
    {
        SendMessageUpwards("OnJumpCell", Index, SendMessageOptions.DontRequireReceiver);
    }
  
}
