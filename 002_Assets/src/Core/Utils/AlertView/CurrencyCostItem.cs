/*
 * Fills a cost row with the description, the amount used, the value from GetMax and the unit's
 * small icon. The GetMax value turns red when HaveEnough(1) is false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CurrencyCostItem : TableViewCell
{
    public VELDEBEXText UsedMsg;//使用消耗描述
    public VELDEBEXText Used;//消耗数量
    public VELDEBEXText HaveCount;//当前拥有数量
    public UIImage UsedIcon;//使用载具物品图标
    public UIImage HaveIcon;//拥有物品图标

    private static string NormalFormat = "{0}";
    private static string WarnFormat = "<color=#FF0000>{0}</color>";

    public virtual void SetData(string text, Cost cost)
    {
        SetData(text, cost.Unit);   
    }

    public virtual void SetData(string text, CRUnit unit)
    {
        UsedMsg.SetText(text);
        if (!unit.HaveEnough(1))
        {
            HaveCount.SetText(string.Format(WarnFormat, unit.GetMax()));
        }
        else
        {
            HaveCount.SetText(string.Format(NormalFormat, unit.GetMax()));
        }
        Used.SetText(unit.num);
        SpriteInfo icon = unit.GetSmallIcon();
        // Both images share the same small icon, each resized to the sprite's native size.
        UsedIcon.spriteInfo = icon;
        UsedIcon.SetNativeSize();
        HaveIcon.spriteInfo = icon;
        HaveIcon.SetNativeSize();
    }
}
