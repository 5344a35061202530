/*
 * A small reward icon that shows a unit's sprite and amount and places itself in a five-column
 * grid by its index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TownGatherItemIcon : TableViewCell
{
    public UIImage Icon;
    public UIText Count;
    public static Vector2 CellSize = new Vector2(110f, 110f);
    public void SetInfo(CRUnit unit,int index)
    {
        Index = index;
        Icon.spriteInfo = unit.GetIcon();
        Count.text = "X" + unit.num.ToString();
        RectTransform rect = GetComponent<RectTransform>();
        // Index 7 gives row 1, column 2, so the anchor is (220, -110).
        int row = index / 5;
        int col = index % 5;
        rect.anchoredPosition = new Vector2(CellSize.x * (col), -CellSize.y * row);
    }
}
