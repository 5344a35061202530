/*
 * Shows a vertically scrolling list of equally tall rows built from a recycled cell prefab, where
 * one row can expand and push the rows below it down by ExpandCellSize.y. Callers set it up with
 * SetCellSize, SetData (the row count) and SetActions. The first Update after Start calls Reload,
 * and later Updates lay out cells again whenever data was reloaded or the content moved. Cells
 * that leave the visible band go to a pool and are reused by GetCell, which fires the update
 * callback to fill them. A cell click toggles that cell's IsExpand and fires the click and expand
 * callbacks, and SetExpandSize then moves the rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class TableExpandView : UIBehaviour
{
    private UnityAction<TableExpandViewCell> onCellUpdate;
    private UnityAction<TableExpandViewCell> onCellClick;
    private UnityAction<TableExpandViewCell> onCellExpand;

    public Vector2 CellSize;
    [HideInInspector]
    public int CellCount;
    public Vector2 SpacingSize;

    public int ColumnCount;
    public GameObject RenderCellPrefab;

    [HideInInspector]
    public Scrollbar HorizontalScrollBar;
    [HideInInspector]
    public Scrollbar VerticalScrollBar;

    public Vector3 CellScale = Vector3.one;

    /// <summary>
    /// 当前行列数
    /// </summary>
    [HideInInspector]
    public int RowCount = 1;

    public Vector2 CellOffset = Vector2.zero;

    /// <summary>
    /// Extra height added below the expanded row. Its default y of 1 is always reserved in the
    /// content height, even when nothing is expanded.
    /// </summary>
    public Vector2 ExpandCellSize = Vector2.one;

    public Dictionary<int, float> heights = new Dictionary<int, float>();

    protected ScrollRect mScrollRect;
    protected RectTransform mContent;
    protected RectTransform mViewRect;

    protected Vector3 _lastContent;
    protected bool _dataChanged;
    protected bool _initialized;
    /// <summary>
    /// Visible cells keyed by row index; _unusedCells holds hidden cells ready for reuse.
    /// </summary>
    protected Dictionary<int, TableExpandViewCell> _usedCells = new Dictionary<int, TableExpandViewCell>();
    protected List<TableExpandViewCell> _unusedCells = new List<TableExpandViewCell>();
    /// <summary>
    /// StartY is the y of row 0; StartX is the x shared by all rows.
    /// </summary>
    protected float StartY;
    protected float StartX;
    protected bool IsExpand;
    protected int ExpandIndex;
    protected override void Start()
    {
        base.Start();
        mScrollRect = GetComponent<ScrollRect>();
        mContent = mScrollRect.content;
        if (mContent == null)
        {
            Utils.LogError("ScrollRect " + mScrollRect.gameObject.name + " Has No Content, Please Check And Retry.");
            return;
        }

        if (RenderCellPrefab == null)
        {
            throw new Exception("TableExpandView need Cell Prefab");
        }
        _lastContent = mContent.localPosition;
        mViewRect = GetComponent<RectTransform>();

        HorizontalScrollBar = mScrollRect.horizontalScrollbar;
        VerticalScrollBar = mScrollRect.verticalScrollbar;

        // The prefab's size is used only when both CellSize components are negative.
        if (CellSize.x < 0 && CellSize.y < 0)
        {
            CellSize = RenderCellPrefab.GetComponent<RectTransform>().sizeDelta;
        }
        // The first layout is left to Update, which calls Reload once.
        _initialized = false;
    }

    private void Update()
    {
        if (RenderCellPrefab == null)
        {
            return;
        }
        if (!_initialized)
        {
            Reload();
            return;
        }

        // Layout work runs only after a Reload, or when the content has scrolled since the last
        // frame.
        if (_dataChanged || _lastContent != mContent.localPosition)
        {
            _lastContent = mContent.localPosition;
            UpdateTableCells();
            _dataChanged = false;
        }
    }

    public TableExpandView SetCellSize(Vector2 vector2)
    {
        this.CellSize = vector2;
        return this;
    }

    /// <summary>
    /// ResizeContent copies this value into RowCount, so it sets how many rows the list has.
    /// </summary>
    public TableExpandView SetData(int count)
    {
        this.ColumnCount = count;
        return this;
    }

    public TableExpandView SetActions(
        UnityAction<TableExpandViewCell> cellUpdate,
        UnityAction<TableExpandViewCell> cellClick,
        UnityAction<TableExpandViewCell> cellExpand
        )
    {
        this.onCellUpdate = cellUpdate;
        this.onCellClick = cellClick;
        this.onCellExpand = cellExpand;
        return this;
    }
    public void Reload()
    {
        _initialized = true;
        _dataChanged = true;

        // Every visible cell is hidden and pooled, so the next layout refills each row from
        // scratch through the update callback.
        foreach (KeyValuePair<int, TableExpandViewCell> kvp in _usedCells)
        {
            kvp.Value.gameObject.SetActiveEx(false);
            _unusedCells.Add(kvp.Value);
        }
        _usedCells.Clear();
        ResizeContent();
    }


    protected virtual void ResizeContent()
    {
        RowCount = ColumnCount;
        if (RowCount == 0)
        {
            mContent.sizeDelta = new Vector2(0, 0);
            return;
        }
        // Example: CellSize.y 100, 10 rows, CellOffset.y 0, ExpandCellSize.y 1 and a view 600 tall
        // give height max(1001, 600) = 1001 and StartY = 500.5 - 50 = 450.5.
        var height = Mathf.Max(CellSize.y * RowCount + CellOffset.y + ExpandCellSize.y, mViewRect.sizeDelta.y);
        mContent.sizeDelta = new Vector2(0, height);

        StartY = height * 0.5f - CellSize.y * 0.5f - CellOffset.y;
        StartX = CellOffset.x;
    }

    protected virtual void UpdateTableCells()
    {
        // top is half the content height, minus the scroll offset, plus 0.75 of a cell; bottom
        // lies one view height plus 1.25 cells below top.
        var top = mContent.sizeDelta.y * 0.5f - mContent.anchoredPosition.y + CellSize.y * 0.75f;
        var bottom = top - mViewRect.sizeDelta.y - CellSize.y * 1.25f;

        var enumerator = _usedCells.GetEnumerator();
        // Indices are collected first and removed after the loop, because changing a Dictionary
        // while enumerating it throws.
        var remove = new List<int>();
        while (enumerator.MoveNext())
        {
            var cell = enumerator.Current.Value;
            if (cell.rectTransform.anchoredPosition.y > top ||
                cell.rectTransform.anchoredPosition.y < bottom ||
                cell.Index >= RowCount)
            {
                remove.Add(cell.Index);
                cell.gameObject.SetActiveEx(false);
                _unusedCells.Add(cell);
            }

        }
        for (int i = 0, cnt = remove.Count; i < cnt; i++)
        {
            _usedCells.Remove(remove[i]);
        }

        // Layout starts at the row under the scroll offset and stops after placing the first row
        // that falls below bottom.
        int curLine = getCurLineIndex();
        float tempY = StartY;
        for (; curLine < RowCount; curLine++)
        {
            TableExpandViewCell cell = GetCell(curLine, true);
            // Example: with CellSize.y 100 and row 2 expanded by 150, row 3 is placed at StartY -
            // 300 - 150.
            float cellY = tempY - getCellHeight(curLine);
            cell.rectTransform.anchoredPosition = new Vector2(StartX, cellY);
            if (cellY < bottom)
            {
                break;
            }
        }

    }

    private void setCellHeight(int index, float height)
    {
        if (heights.ContainsKey(index))
        {
            heights[index] = height;
        }
        else
        {
            heights.Add(index, height);
        }
    }

    private float getCellHeight(int index)
    {
        float height = CellSize.y * index;
        // Only rows after the expanded one are shifted; the expanded row itself keeps its place.
        if (IsExpand && ExpandIndex < index)
        {
            height += ExpandCellSize.y;
        }
        return height;
    }

    /// <summary>
    /// Takes the expanded row and its state from the cell, recomputes content height and StartY as
    /// ResizeContent does, then repositions the rows at once instead of waiting for Update.
    /// </summary>
    public void SetExpandSize(TableExpandViewCell expandCell, Vector2 vector2)
    {
        this.ExpandCellSize = vector2;
        ExpandIndex = expandCell.Index;
        IsExpand = expandCell.IsExpand;

        var height = Mathf.Max(CellSize.y * RowCount + CellOffset.y + ExpandCellSize.y, mViewRect.sizeDelta.y);
        mContent.sizeDelta = new Vector2(0, height);

        StartY = height * 0.5f - CellSize.y * 0.5f - CellOffset.y;

        var top = mContent.sizeDelta.y * 0.5f - mContent.anchoredPosition.y + CellSize.y * 0.75f;
        var bottom = top - mViewRect.sizeDelta.y - CellSize.y * 1.25f;

        int curLine = getCurLineIndex();
        Utils.Log(3333 + "   " + curLine + "   " + RowCount);
        float tempY = StartY;
        for (; curLine < RowCount; curLine++)
        {
            TableExpandViewCell cell = GetCell(curLine, true);
            float cellY = tempY - getCellHeight(curLine);
            cell.rectTransform.anchoredPosition = new Vector2(StartX, cellY);
            if (cellY < bottom)
            {
                break;
            }
        }
    }

    /// <summary>
    /// 当前行的索引
    /// </summary>
    /// <returns></returns>
    private int getCurLineIndex()
    {
        // Finds the row under the top of the view from the scroll offset alone, ignoring any
        // expansion; for example, an offset of 250 with CellSize.y 100 gives row 2.
        return Mathf.FloorToInt(Mathf.Abs(mContent.anchoredPosition.y) / CellSize.y);
    }

    public List<TableExpandViewCell> GetUsedCells()
    {
        var list = new List<TableExpandViewCell>();
        foreach (KeyValuePair<int, TableExpandViewCell> kvp in _usedCells)
        {
            list.Add(kvp.Value);
        }
        return list;
    }

    public TableExpandViewCell GetCell(int index, bool needcreate = true)
    {
        TableExpandViewCell cell = null;
        if (_usedCells.ContainsKey(index))
        {
            cell = _usedCells[index];
            // A cell already showing this row is refilled only during the first layout after
            // Reload, while _dataChanged is still set.
            if (_dataChanged && needcreate)
            {
                OnCellUpdate(cell);
            }
            return cell;
        }

        if (needcreate)
        {
            if (_unusedCells.Count > 0)
            {
                // Reuses the most recently pooled cell. New instances are set up once and get
                // OnCreate before their first fill.
                cell = _unusedCells[_unusedCells.Count - 1];
                _unusedCells.RemoveAt(_unusedCells.Count - 1);
                _usedCells.Add(index, cell);
                cell.gameObject.SetActiveEx(true);
            }
            else
            {
                GameObject go = GameObject.Instantiate(RenderCellPrefab, mContent);
                go.SetActiveEx(true);
                cell = go.GetComponent<TableExpandViewCell>();

                if (cell == null)
                {
                    throw new Exception("TableView Need Cell");
                }
                cell.tableExpandView = this;
                cell.rectTransform = cell.GetComponent<RectTransform>();
                cell.rectTransform.localScale = CellScale;
                _usedCells.Add(index, cell);
                cell.OnCreate();
            }
            cell.Index = index;
            OnCellUpdate(cell);
        }
        return cell;
    }

    public void OnCellUpdate(TableExpandViewCell cell)
    {
        if (onCellUpdate != null)
        {
            onCellUpdate(cell);
        }
    }
    public void OnCellClick(TableExpandViewCell cell)
    {
        // The flag flips before the callbacks run, so both see the new expanded state.
        cell.IsExpand = !cell.IsExpand;
        if (onCellClick != null)
        {
            onCellClick(cell);
        }
        if (onCellExpand != null)
        {
            onCellExpand(cell);
        }
    }

    public void MoveToTop()
    {
        mContent.anchoredPosition = Vector2.zero;
    }

    public void MoveToBottom(float height = 0f)
    {
        // Example: a height of 1000 with a scroll rect 600 tall scrolls to 400; heights smaller
        // than the view clamp to 0.
        height -= mScrollRect.GetComponent<RectTransform>().sizeDelta.y;
        if (height < 0)
        {
            height = 0;
        }
        mContent.anchoredPosition = new Vector2(0, height);
    }

    public virtual void MoveToIndex(int cellIndex)
    {
        
    }

    /// <summary>
    /// Cell height plus vertical spacing; GetBlockSizeX does the same horizontally.
    /// </summary>
    protected float GetBlockSizeY()
    {
        return CellSize.y + SpacingSize.y;
    }

    /// <summary>
    /// 获得格子宽度
    /// </summary>
    /// <returns></returns>
    protected float GetBlockSizeX()
    {
        return CellSize.x + SpacingSize.x;
    }
}
