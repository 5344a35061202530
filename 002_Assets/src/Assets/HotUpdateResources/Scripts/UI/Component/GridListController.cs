/*
 * Lays out equally sized cells in a grid of ColumnCount columns and scrolls vertically only.
 * ResizeContent derives the row count, the content height and the centre of the first cell
 * (StartX, StartY). UpdateTableCells recycles cells outside a padded window, then fills cells row
 * by row from the first visible row until a row falls below the window. MoveToIndex sets the
 * scroll position from a cell index.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 支持多列的滑动容器。
/// </summary>
public class GridListController : TableViewController
{
    /// <summary>
    /// 列数
    /// </summary>
	public int ColumnCount = 1;
    [HideInInspector]
    /// <summary>
    /// 行数。
    /// </summary>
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
        List<int> removeList = new List<int>();
        while (itr.MoveNext())
        {
            var cell = itr.Current.Value;
            // An index at or past CellCount is also recycled once the data shrinks.
            if ((cell.rectTransform.anchoredPosition.y > topY)
                || (cell.rectTransform.anchoredPosition.y < bottomY)
                || (cell.Index >= CellCount))
            {
                removeList.Add(cell.Index);
            }
        }
        for (int i = 0, count = removeList.Count; i < count; i++)
        {
            var cell = _usedCells[removeList[i]];
            _unusedCells.Add(cell);
            _usedCells.Remove(removeList[i]);
            cell.gameObject.SetActiveEx(false);
        }
        int col = 0;
        int row = 0;
        // Number of whole rows between the content's top and the window top; filling starts at the
        // first cell of that row.
        row = (int)((_content.sizeDelta.y * 0.5f - topY) / CellSize.y);
        if (row < 0)
        {
            row = 0;
        }
        for (int i = row * ColumnCount + col; i < CellCount; i++)
        {

            var cell = GetCell(i);
            float posX = StartX + CellSize.x * col;
            var posY = StartY - CellSize.y * row;
            cell.rectTransform.anchoredPosition = new Vector2(posX, posY);
            col++;
            if (col >= ColumnCount)
            {
                row++;
                col = 0;
                // Checked only when a row completes, so the last row placed is the first whose
                // centre lies below bottomY.
                if (StartY - CellSize.y * row < bottomY)
                {
                    break;
                }
            }
        }
    }
    protected override void ResizeContent()
    {
        CellCount = DataSource.OnCellCountGet(this);
        if (CellCount == 0)
        {
            CellSize = new Vector2(100, 100);
            _content.sizeDelta = new Vector2(0, 0);
            _content.anchoredPosition = Vector2.zero;
            return;
        }
        // Example: 7 cells in 3 columns give 3 rows. With 100x100 cells, no offset and a 400x300
        // viewport, the content is 300 tall, StartY is 100 and StartX is -150.
        RowCount = (int)Mathf.Ceil(CellCount / (float)ColumnCount);
        CellSize = DataSource.OnCellSizeGet(this, 0);
        float height = Mathf.Max(CellSize.y * RowCount + CellOffset.y, _viewRect.sizeDelta.y);
        _content.sizeDelta = new Vector2(0, height);
        StartY = height * 0.5f - CellSize.y * 0.5f - CellOffset.y;
        StartX = -_viewRect.sizeDelta.x * 0.5f + CellSize.x * 0.5f + CellOffset.x;
    }

    public override void MoveToIndex(int cellIndex)
    {
        if (cellIndex <= 0)
        {
            cellIndex = 0;
        }
        // Uses RowCount as scratch space; ResizeContent recomputes it. Example: index 7 with 3
        // columns gives ceil(7/3)=3, minus 1 is 2, so the content scrolls by two cell heights plus
        // CellOffset.y.
        RowCount = (int)Mathf.Ceil(cellIndex / (float)ColumnCount);
        RowCount = Mathf.Max(RowCount - 1, 0);
        CellSize = DataSource.OnCellSizeGet(this, 0);
        float height = Mathf.Max(CellSize.y * RowCount + CellOffset.y, 0);
        _content.anchoredPosition = new Vector2(0, height);
    }

}
