/*
 * Lays out a vertical list whose rows can differ in height, below a header whose size comes from
 * the data source for index -1, and keeps one TableCellInfo per row with its top y and size.
 * ResizeContent rebuilds those infos and the content height. UpdateTableCells and SetCellPosition
 * use them to recycle cells outside a window 750 units above and below the viewport, and to place
 * visible cells starting at GetUpdateIndex. UpdateCellPoss redoes the layout and then scrolls so a
 * given row reaches the top, blended with the current scroll by a 0–1 progress value.
 */
using System.Collections.Generic;
using UnityEngine;
public class ChangableTableController : VListController
{
    private float _height;
    /// <summary>
    /// Keyed by row index and reused across layouts; entries are cleared only when the row count
    /// drops to zero.
    /// </summary>
    Dictionary<int, TableCellInfo> CellInfos = new Dictionary<int, TableCellInfo>();
    protected override void ResizeContent()
    {
        RowCount = DataSource.OnCellCountGet(this);
        Vector2 posY = Vector2.zero;

        if (RowCount == 0)
        {
            CellSize = new Vector2(100, 100);
            _content.sizeDelta = new Vector2(0, 0);
            CellInfos.Clear();
            return;
        }
        // Index -1 asks the data source for the header size, and its height offsets the first row.
        // Example: a header of 50 and rows of 100 and 80 give row tops of -50 and -150, and a
        // content height of 230 unless the viewport is taller.
        CellSize = DataSource.OnCellSizeGet(this, -1);
        Vector2 lastCellPos = new Vector2(CellSize.x, -CellSize.y);
        posY.y += CellSize.y;
        TableCellInfo cellInfo = null;
        for (int i = 0; i < RowCount; i++)
        {
            var rectSize = DataSource.OnCellSizeGet(this, i);
            if (CellInfos.ContainsKey(i))
            {
                cellInfo = CellInfos[i];
            }
            else
            {
                cellInfo = new TableCellInfo();
                CellInfos.Add(i, cellInfo);
            }
            cellInfo.Pos.y = lastCellPos.y;
            cellInfo.RectSize = rectSize;
            lastCellPos.y -= rectSize.y;
            posY.y += rectSize.y;
        }
        _height = Mathf.Max(posY.y, _viewRect.sizeDelta.y);
        _content.sizeDelta = new Vector2(0, _height);
    }
    protected override void UpdateTableCells()
    {
        var itr = _usedCells.GetEnumerator();
        var removePos = new List<int>();
        // The window is in content space, with 750 units of slack above the visible top and below
        // the visible bottom, so cells just off screen stay built.
        var topY = -_content.anchoredPosition.y + 750;
        var bottomY = topY - _viewRect.sizeDelta.y - 750;
        while (itr.MoveNext())
        {
            var cell = itr.Current.Value;
            // Cells whose index no longer exists are recycled without looking them up in
            // CellInfos.
            if (cell.Index >= RowCount)
            {
                removePos.Add(cell.Index);
                cell.gameObject.SetActiveEx(false);
                _unusedCells.Add(cell);
            }
            else
            {
                var celliInfo = CellInfos[itr.Current.Key];
                if (celliInfo.NeedRemove(topY, bottomY))
                {
                    removePos.Add(cell.Index);
                    cell.gameObject.SetActiveEx(false);
                    _unusedCells.Add(cell);
                }
            }
        }
        // Removal waits until the enumeration ends because the dictionary cannot change while it
        // is being enumerated.
        for (int i = 0, count = removePos.Count; i < count; i++)
        {
            _usedCells.Remove(removePos[i]);
        }
        for (int i = GetUpdateIndex(topY); i < RowCount; i++)
        {
            var cellInfo = CellInfos[i];
            // Rows run downward with ever smaller y, so the first row whose top is below the
            // window ends the walk.
            if (cellInfo.Pos.y < bottomY)
            {
                break;
            }
            var cell = GetCell(i);
            cell.GetComponent<RectTransform>().anchoredPosition = cellInfo.Pos;
        }
    }
    public TableCellInfo GetCellInfo(int index)
    {
        return CellInfos[index];
    }
    /// <summary>
    /// 获取更新开始的Item index
    /// </summary>
    public int GetUpdateIndex(float topY)
    {
        for (int i = 0; i < RowCount; i++)
        {
            if (topY > CellInfos[i].Pos.y)
            {
                if (i < 1)
                {
                    return 0;
                }
                return i - 1;
            }
        }
        return 0;
    }
    /// <summary>
    /// 是否可以滚动
    /// </summary>
    public void SetScrollTouchable(bool canTouching)
    {
        _scrollRect.vertical = canTouching;
    }
    /// <summary>
    /// 根据当前的位置设置Cell
    /// </summary>
    private void SetCellPosition()
    {
        var topY = -_content.anchoredPosition.y + 750;
        var bottomY = topY - _viewRect.sizeDelta.y - 750;
        for (int i = GetUpdateIndex(topY); i < RowCount; i++)
        {
            var cellInfo = CellInfos[i];
            if (cellInfo.Pos.y < bottomY)
            {
                break;
            }
            var cell = GetCell(i);
            cell.GetComponent<RectTransform>().anchoredPosition = cellInfo.Pos;
        }
    }
    public void UpdateCellPoss(int index, float process)
    {
        process = Mathf.Clamp(process, 0, 1);
        ResizeContent();
        SetCellPosition();
        var cellInfo = CellInfos[index];
        // Distance from this row's top to the bottom of the content.
        var height = _height + cellInfo.Pos.y;
        if (height > _viewRect.sizeDelta.y)
        {
            // A process of 0 puts the row's top at the viewport top, 1 keeps the current scroll,
            // and values in between interpolate linearly.
            var posy = -cellInfo.Pos.y * (1 - process) + _content.anchoredPosition.y * process;
            _content.anchoredPosition = new Vector2(0, posy);
        }
        else
        {
            // There is too little content below the row to bring it to the top. This reduces to
            // _height minus the viewport height, the scroll that shows the bottom of the content.
            _content.anchoredPosition = new Vector2(0, -cellInfo.Pos.y + height - _viewRect.sizeDelta.y);
        }
    }
    public void SetToTop()
    {
        _content.anchoredPosition = Vector2.zero;
    }
}
