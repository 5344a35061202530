/*
 * A vertical list that reuses cell objects. ResizeContent reads the row count and the first cell's
 * size from DataSource, sizes the content and sets StartX and StartY. UpdateTableCells hides cells
 * outside a padded band around the viewport and parks them in _unusedCells. It then places rows
 * from the top visible one downward. MoveToIndex scrolls by setting the content offset.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 使用方法： 建立一个Prefab，如果点击单元格直接跳到界面，则建立BYXViewController子类，并且建立一个点击函数和界面名称相同，
/// 如果没有界面直接做逻辑，则需要使用OnClickTableViewCell这个函数
/// 
/// 
/// 需要控制CellPrefab的Scale为1
/// </summary>
public class VListController : TableViewController
{
    /// <summary>
    /// Cell的个数
    /// </summary>
    [HideInInspector]
    public int RowCount = 1;
    private void Start()
    {
        _scrollRect.horizontal = false;
    }

    protected override void UpdateTableCells()
    {
        //Content位置减去Content长度的一半，代表上边界，再加上偏差值，就是多出来的不需要显示的区域
        float topY = _content.sizeDelta.y * 0.5f - _content.anchoredPosition.y + CellSize.y * 0.75f;
        //上面的数据减去UI界面的高度，再减去偏差值，就是下部多出来的不需要显示的区域
        float bottomY = topY - _viewRect.sizeDelta.y - CellSize.y * 1.25f;
        var itr = _usedCells.GetEnumerator();
        // Indices are collected here and removed after the loop, because removing entries from
        // _usedCells while enumerating it would break the enumerator.
        List<int> removeList = new List<int>();
        while (itr.MoveNext())
        {
            var cell = itr.Current.Value;
            if ((cell.rectTransform.GetComponent<RectTransform>().anchoredPosition.y > topY)
                || (cell.rectTransform.GetComponent<RectTransform>().anchoredPosition.y  < bottomY)
                || (cell.Index >= RowCount))
            {   
                removeList.Add(cell.Index);
                cell.gameObject.SetActiveEx(false);
                _unusedCells.Add(cell);
            }
        }
        for (int i = 0, count = removeList.Count; i < count; i++)
        {
            _usedCells.Remove(removeList[i]);
        }
        int row = 0;
        // The first row comes from the scroll offset; an offset of 250 with 100-high cells gives
        // row 2.
        row = (int)(_content.anchoredPosition.y / CellSize.y);
        if (row < 0)
        {
            row = 0;
        }
        for (; row < RowCount; row++)
        {
            var cell = GetCell(row);
            float posY = StartY - CellSize.y * row;
            cell.rectTransform.anchoredPosition = new Vector2(StartX, posY);
            // The row that crosses bottomY is still placed before stopping.
            if (posY < bottomY)
            {
                break;
            }
        }
    }
    protected override void ResizeContent()
    {
        if (DataSource == null)
        {
            return;
        }
        RowCount = DataSource.OnCellCountGet(this);
        if (RowCount == 0)
        {
            CellSize = new Vector2(100, 100);
            _content.sizeDelta = new Vector2(0, 0);
            return;
        }
        CellSize = DataSource.OnCellSizeGet(this, 0);
        // Taking the max keeps the content at least as tall as the viewport.
        float height = Mathf.Max(CellSize.y * RowCount + CellOffset.y, _viewRect.sizeDelta.y);
        _content.sizeDelta = new Vector2(0, height);
        // Example: height 1000, cell height 100 and CellOffset.y 10 give StartY = 500 - 50 - 10 =
        // 440.
        StartY = height * 0.5f - CellSize.y * 0.5f - CellOffset.y;
        StartX = CellOffset.x;
    }
    
    public override void MoveToIndex(int cellIndex)
    {
        if(cellIndex <= 0)
        {
            cellIndex = 0;
        }
        CellSize = DataSource.OnCellSizeGet(this, 0);
        // Only the first cell's height is used, so every row is taken to be that tall.
        float height = Mathf.Max(CellSize.y * cellIndex + CellOffset.y, 0);
        _content.anchoredPosition = new Vector2(0, height);
    }
}
