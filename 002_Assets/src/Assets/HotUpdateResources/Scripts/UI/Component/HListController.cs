/*
 * Lays out one horizontal row of equally sized cells and scrolls horizontally only; ColumnCount
 * holds the cell count from the data source. ResizeContent sets the content width and the centre
 * of the first cell. UpdateTableCells recycles cells outside a window around the viewport, then
 * places cells from the first visible column rightward. The page methods shift the content by one
 * viewport width, clamped to the content's ends, and call Reload so every visible cell is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 支持多列的滑动容器。
/// </summary>
public class HListController : TableViewController
{
    /// <summary>
    /// 列数
    /// </summary>
    [HideInInspector]
    public int ColumnCount = 1;
    private void Start()
    {
        _scrollRect.horizontal = true;
        _scrollRect.vertical = false;
    }
    protected override void UpdateTableCells()
    {
        //Content位置减去Content长度的一半，代表左边界，再加上偏差值，就是多出来的不需要显示的区域
        float leftX = -_content.sizeDelta.x * 0.5f - _content.anchoredPosition.x - CellSize.x * 0.5f;
        //上面的数据加上UI界面的宽度，再加上偏差值，就是右部多出来的不需要显示的区域
        float rightX = leftX + _viewRect.sizeDelta.x + CellSize.x * 0.5f;
        var itr = _usedCells.GetEnumerator();
        List<int> removeList = new List<int>();
        while (itr.MoveNext())
        {
            var cell = itr.Current.Value;
            if ((cell.rectTransform.anchoredPosition.x + CellSize.x < leftX)
                || (cell.rectTransform.anchoredPosition.x > rightX)
                || (cell.Index >= ColumnCount))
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
        var col = 0;
        // Number of columns between the content's left edge and the window's left edge, floored by
        // the int cast and kept at 0 or more.
        col = (int)((_content.sizeDelta.x * 0.5f + leftX) / CellSize.x);
        if (col < 0)
        {
            col = 0;
        }
        for (; col < ColumnCount; col++)
        {
            var cell = GetCell(col);
            float posX = StartX + CellSize.x * col;
            cell.rectTransform.anchoredPosition = new Vector2(posX, StartY);
            // The cell is placed before this check, so the first cell past rightX is still
            // positioned.
            if (posX > rightX)
            {
                break;
            }
        }
    }
    protected override void ResizeContent()
    {
        ColumnCount = DataSource.OnCellCountGet(this);
        if (ColumnCount == 0)
        {
            CellSize = new Vector2(100, 100);
            _content.sizeDelta = new Vector2(_viewRect.sizeDelta.x, 0);
            return;
        }

        CellSize = DataSource.OnCellSizeGet(this, 0);
        float width = _viewRect.sizeDelta.x;
        // Example: 5 cells 100 wide, no offset and a 300-wide viewport give a 500-wide content and
        // a StartX of -200.
        float contentWidth = Mathf.Max(CellSize.x * ColumnCount + CellOffset.x, width);
        _content.sizeDelta = new Vector2(contentWidth, 0);
        StartY = -CellOffset.y;
        StartX = -contentWidth * 0.5f + CellSize.x * 0.5f + CellOffset.x;
    }

    public override bool CanShowLastPage()
    {
        // The previous page is offered once the content has moved left by more than one cell
        // width.
        if (_content.anchoredPosition.x < -CellSize.x)
        {
            return true;
        }
        return base.CanShowLastPage();
    }

    public override void ShowLastPage()
    {
        Vector2 pos = _content.anchoredPosition + Vector2.right * _viewRect.sizeDelta.x;
        if (pos.x > 0)
        {
            pos.x = 0;
        }
        _content.anchoredPosition = pos;
        Reload();
    }

    public override bool CanShowNextPage()
    {
        // The next page is offered while more than one cell width of content still lies right of
        // the viewport.
        if (_content.anchoredPosition.x > (_viewRect.sizeDelta.x - _content.sizeDelta.x + CellSize.x))
        {
            return true;
        }
        return base.CanShowNextPage();
    }

    public override void ShowNextPage()
    {
        Vector2 pos = _content.anchoredPosition + Vector2.left * _viewRect.sizeDelta.x;
        // Clamps so the content's right edge does not pass the viewport's right edge.
        if (pos.x < (_viewRect.sizeDelta.x - _content.sizeDelta.x))
        {
            pos.x = _viewRect.sizeDelta.x - _content.sizeDelta.x;
        }
        _content.anchoredPosition = pos;
        Reload();
    }
}
