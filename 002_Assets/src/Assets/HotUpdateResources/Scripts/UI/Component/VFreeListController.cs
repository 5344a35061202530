/*
 * Vertical list in which each cell has its own size from the data source. ResizeContent asks for
 * every cell's size, stacks the cells downward from -CellOffset.y into _cellRect, then sizes the
 * content. UpdateTableCells recycles cells outside a window 50 units beyond the viewport, then
 * places and sizes cells from the first one that reaches the window top. MoveToIndex scrolls the
 * least amount that brings a cell fully into view. RecalculateSize runs layout and placement at
 * once instead of waiting for Update.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 适用于Cell大小个数都不固定的List，不支持跳跃刷新，每次刷新都要重算最大高度。
/// 复制VListController修改而来。目前还是计算所有Cell的尺寸和位置。优化方向：先选预估Content尺寸，真正刷新的Cell时再刷新，在计算数据逻辑部分。
/// </summary>
public class VFreeListController : TableViewController
{
    /// <summary>
    /// Cell的个数
    /// </summary>
    [HideInInspector]
    public int RowCount = 1;
    /// <summary>
    /// 内存中的Cell位置信息，记录列表中每个Cell的position值；
    /// x暂不使用，y为该cell的y起始坐标，z和w为该cell的宽和高。
    /// 默认顶部显示
    /// </summary>
    private List<Vector4> _cellRect = new List<Vector4>();
    private void Start()
    {
        _scrollRect.horizontal = false;
    }

    protected override void UpdateTableCells()
    {
        //Content位置代表上边界，再加上偏差值，就是多出来的不需要显示的区域
        float topY = -_content.anchoredPosition.y + 50;
        //上面的数据减去UI界面的高度，再减去偏差值，就是下部多出来的不需要显示的区域
        float bottomY = -_content.anchoredPosition.y - _viewRect.rect.height - 50;

        var itr = _usedCells.GetEnumerator();
        List<int> removeList = new List<int>();
        while (itr.MoveNext())
        {
            var cell = itr.Current.Value;
            //当cell的上界y小于上边界，且cell的下界大于下边界默认不显示才从已用中移除。
            if ((cell.Index >= RowCount)
                || (cell.rectTransform.anchoredPosition.y - _cellRect[cell.Index].w > topY)
                || (cell.rectTransform.anchoredPosition.y < bottomY))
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

        //根据Top寻找第一个且只显示的首个Cell
        int row = 0;
        for (int i = 0; i < RowCount; i++)
        {
            // Finds the first row whose bottom edge is at or below the window top; if none is
            // found, placement starts at row 0.
            if (_cellRect[i].y - _cellRect[i].w <= topY)
            {
                row = i;
                break;
            }
        }
        for (; row < RowCount; row++)
        {
            TableViewCell cell = GetCell(row);
            Vector4 size = _cellRect[cell.Index];
            cell.rectTransform.anchoredPosition = new Vector2(CellOffset.x, size.y);
            cell.rectTransform.sizeDelta = new Vector2(size.z, size.w);
            // Checked after placing, so the last cell placed is the first whose top lies below
            // bottomY.
            if (size.y < bottomY)
            {
                break;
            }
        }
    }
    protected override void ResizeContent()
    {
        _cellRect.Clear();
        RowCount = DataSource.OnCellCountGet(this);
        if (RowCount == 0)
        {
            _content.sizeDelta = new Vector2(0, 0);
            return;
        }
        Vector2 size = Vector2.zero;
        // Example: an offset of 10 and heights of 100 and 60 give tops of -10 and -110. Height
        // ends at -170, so the content is 170 tall unless the viewport is taller.
        float Height = -CellOffset.y;
        for (int i = 0; i < RowCount; i++)
        {
            size = DataSource.OnCellSizeGet(this, i);
            _cellRect.Add(new Vector4(0, Height, size.x, size.y));
            Height -= size.y;

        }
        float contentHeight = Mathf.Max(-Height, _viewRect.rect.height);
        _content.sizeDelta = new Vector2(0, contentHeight);
    }

    public override void MoveToIndex(int cellIndex)
    {
        cellIndex = Mathf.Clamp(cellIndex, 0, RowCount - 1);
        //当前cell顶部位置
        float topY = _cellRect[cellIndex].y;
        //当前cell可以达到的最低位置；
        float bottomY = topY - _cellRect[cellIndex].w + _viewRect.rect.height;
        Vector2 pos = _content.anchoredPosition;
        if (pos.y > -topY)   // pos.y为正数。pos.y越大，content位置越上。 -topY 不可以见到该cell的最高点
        {
            pos.y = -topY;
        }
        else if (pos.y < -bottomY)  //-bottomY cell最低点不是刚好和UI界面视野的最底部。
        {
            pos.y = -bottomY;
        }
        // Keeps the scroll inside the content. Example: with a 300 viewport, a cell top of -400
        // and a height of 100, bottomY is -200. From scroll 0 the content moves to 200, which
        // shows -200 to -500.
        pos.y = Mathf.Clamp(pos.y, 0, _content.sizeDelta.y - _viewRect.rect.height);
        _content.anchoredPosition = pos;
    }

    public void RecalculateSize()
    {
        // Lays out and places cells right away rather than on the next Update.
        ResizeContent();
        UpdateTableCells();
    }
}
