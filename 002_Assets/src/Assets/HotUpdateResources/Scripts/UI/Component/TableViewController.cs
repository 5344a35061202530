/*
 * Base scrolling list that pools cell objects for a ScrollRect and asks a data source, taken from
 * View, for counts, sizes and cell contents. On the first Update it calls Reload, which recycles
 * every cell and calls ResizeContent. On later frames UpdateTableCells runs whenever the data
 * changed or the content moved, followed by a refresh of the page buttons. Subclasses override
 * ResizeContent and UpdateTableCells to lay out cells, calling GetCell to take a cell from the
 * pool or instantiate the prefab. _usedCells maps row index to active cell, and _unusedCells holds
 * deactivated cells for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 使用方法： 建立一个Prefab，如果点击单元格直接跳到界面，则建立BYXViewController子类，并且建立一个点击函数和界面名称相同，
/// 如果没有界面直接做逻辑，则需要使用OnClickTableViewCell这个函数
/// 同时使用此组件的因为需要滚动，所以在样式编辑的时候，
/// ToggleGroup Collider等组件必须放到DelayController，不能直接放到TableViewCell上面
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class TableViewController : MonoBehaviour
{
    [HideInInspector]
    public int CellCount = 0;
    public Vector2 CellOffset = Vector2.zero;
    /// <summary>
    /// 如果是-1，则使用DataSource.OnCellSizeGet(null, 0);函数生成，如果函数返回值不为-1则使用函数返回值，否则
    /// 使用预设体的尺寸
    /// </summary>
    public Vector2 CellSize = new Vector2(-1, -1);
    public Vector3 CellScale = Vector3.one;
    /// <summary>
    /// 点击第几个cell时播放的音效
    /// </summary>
    public List<AudioClip> CellClickAudios = new List<AudioClip>();
    public List<string> AudioPaths = new List<string>();
    public GameObject CellPrefab;
    [HideInInspector]
    public Scrollbar HorizontalScrollBar;
    [HideInInspector]
    public Scrollbar VerticalScrollBar;
    /// <summary>
    /// Keyed by row index; a cell is either in here or in _unusedCells.
    /// </summary>
    protected Dictionary<int, TableViewCell> _usedCells = new Dictionary<int, TableViewCell>();
    protected List<TableViewCell> _unusedCells = new List<TableViewCell>();
    /// <summary>
    /// Reload sets this and the next refresh clears it after UpdateTableCells, so one pass rebinds
    /// every visible cell through GetCell.
    /// </summary>
    protected bool _dataChanged = false;
    protected bool _initialized = false;
    protected ScrollRect _scrollRect;
    protected RectTransform _content;
    protected RectTransform _viewRect;
    public ViewController View;
    public VELDEBEXButton LastPageBtn;
    public VELDEBEXButton NextPageBtn;
    public TableCellDefaultPos DefaultPos;
    public ITableViewDataSource DataSource;
    protected float StartY;
    protected float StartX;
    protected Vector3 _touchStart;
    protected Vector3 _touchLast;
    /// <summary>
    /// Content position at the last refresh; a change triggers a new layout in Update.
    /// </summary>
    protected Vector3 _lastContent;
    public bool TouchEnabled
    {
        set
        {
            _scrollRect.horizontal = _scrollRect.vertical = value;
        }
        get
        {
            // True only when both axes are enabled.
            return _scrollRect.horizontal && _scrollRect.vertical;
        }
    }
    private void Awake()
    {
        _scrollRect = GetComponent<ScrollRect>();
        _content = _scrollRect.content;
        // View must implement ITableViewDataSource; Awake throws otherwise, and also when no
        // prefab is set.
        DataSource = View as ITableViewDataSource;
        if (DataSource == null)
        {
            throw new System.Exception("ListView need DataSource");
        }
        if (CellPrefab == null)
        {
            throw new System.Exception("ListView need Cell Prefab");
        }
        _lastContent = _content.localPosition;
        _viewRect = GetComponent<RectTransform>();
        HorizontalScrollBar = _scrollRect.horizontalScrollbar;
        VerticalScrollBar = _scrollRect.verticalScrollbar;
        _initialized = false;
        // Applies only when both components are negative. It first asks the data source, with a
        // null controller and index 0, then falls back to the prefab's size.
        if (CellSize.x < 0 && CellSize.y < 0)
        {
            CellSize = DataSource.OnCellSizeGet(null, 0);
            if (CellSize.x < 0 && CellSize.y < 0)
            {
                CellSize = CellPrefab.GetComponent<RectTransform>().sizeDelta;
            }
        }
    }
    public void Reload()
    {
        // Setting this stops Update from calling Reload again on later frames.
        _initialized = true;
        _dataChanged = true;
        var itr = _usedCells.GetEnumerator();
        while (itr.MoveNext())
        {
            itr.Current.Value.gameObject.SetActiveEx(false);
            _unusedCells.Add(itr.Current.Value);
        }
        _usedCells.Clear();
        ResizeContent();
    }
    protected virtual void ResizeContent()
    {

    }
    public void MoveContentBottom()
    {
        // Scrolls so the bottom of the content lines up with the bottom of the viewport.
        Vector2 pos = new Vector2(0, _content.sizeDelta.y - _viewRect.sizeDelta.y);
        _content.anchoredPosition = pos;
    }
    private void Update()
    {
        if (CellPrefab == null)
        {
            return;
        }
        if (DataSource == null)
        {
            return;
        }
        if (_initialized == false)
        {
            Reload();
            // Bottom scrolls to the end after the first Reload; Top leaves the content where it
            // is.
            if (DefaultPos == TableCellDefaultPos.Bottom)
            {
                MoveToBottom();
            }
        }
        else
        {
            // Cells are refreshed only when the data changed or the content moved, not on every
            // frame.
            if (_dataChanged || (_lastContent != _content.localPosition))
            {
                _lastContent = _content.localPosition;
                UpdateTableCells();
                _dataChanged = false;
                UpdatePageBtns();
            }
        }
    }
    protected virtual void UpdateTableCells()
    {

    }
    public List<TableViewCell> GetUsedCells()
    {
        List<TableViewCell> ret = new List<TableViewCell>();
        var itr = _usedCells.GetEnumerator();
        while (itr.MoveNext())
        {
            ret.Add(itr.Current.Value);
        }
        return ret;
    }
    public TableViewCell GetCell(int index, bool needcreate = true)
    {
        TableViewCell cell = null;
        if (_usedCells.ContainsKey(index))
        {
            cell = _usedCells[index];
            cell.Index = index;
            // An existing cell is rebound only during the refresh after Reload. With needcreate
            // false the method is a plain lookup and returns null for rows without a cell.
            if (_dataChanged && needcreate)
            {
                DataSource.OnCellUpdate(this, cell);
            }
        }
        else if (needcreate)
        {
            if (_unusedCells.Count > 0)
            {
                // Taken from the end of the pool, so the most recently recycled cell is reused
                // first.
                cell = _unusedCells[_unusedCells.Count - 1];
                _unusedCells.RemoveAt(_unusedCells.Count - 1);
                _usedCells.Add(index, cell);
                cell.gameObject.SetActiveEx(true);
            }
            else
            {
                GameObject go = GameObject.Instantiate(CellPrefab, _content);
                go.SetActiveEx(true);
                cell = go.GetComponent<TableViewCell>();
                if (cell == null)
                {
                    // The prefab must carry a TableViewCell component.
                    throw new System.Exception("TableView Need Cell");
                }
                cell.tableViewController = this;
                cell.rectTransform = cell.GetComponent<RectTransform>();
                // Scale and owner are set only when a cell is created; pooled cells keep theirs.
                cell.rectTransform.localScale = CellScale;
                _usedCells.Add(index, cell);
                cell.OnCreate();
            }
            cell.Index = index;
            DataSource.OnCellUpdate(this, cell);
        }
        return cell;
    }
    private TableViewCell GetTouchCell(Vector3 touch)
    {
        TableViewCell ret = null;
        var itr = _usedCells.GetEnumerator();
        while (itr.MoveNext())
        {
            var item = itr.Current.Value.transform as RectTransform;
            // Treats the item's world position as its lower-left corner and its sizeDelta as its
            // extent; the first cell that contains the point wins.
            float localX = touch.x - item.position.x;
            float localY = touch.y - item.position.y;
            if ((localX >= 0)
                && (localX < item.sizeDelta.x)
                && (localY >= 0)
                && (localY < item.sizeDelta.y))
            {
                ret = itr.Current.Value;
                break;
            }
        }
        return ret;
    }
    private void CheckTouchDown(UnityEngine.EventSystems.PointerEventData data)
    {

    }
    private void CheckTouchMove(UnityEngine.EventSystems.PointerEventData data)
    {

    }
    private void CheckTouchUp(UnityEngine.EventSystems.PointerEventData data)
    {

    }
    public TableViewCell GetShowCell(int index)
    {
        if (_usedCells.ContainsKey(index))
        {
            return _usedCells[index];
        }
        return null;
    }
    public ScrollRect GetScrollRect()
    {
        return _scrollRect;
    }
    public virtual bool CanShowNextPage()
    {
        return false;
    }
    public virtual void ShowNextPage()
    {
    }
    public virtual bool CanShowLastPage()
    {
        return false;
    }
    public virtual void ShowLastPage()
    {
    }
    public void UpdatePageBtns()
    {
        // Needs both buttons assigned; otherwise it does nothing.
        if (LastPageBtn == null || NextPageBtn == null)
        {
            return;
        }
        LastPageBtn.SetEnabled(CanShowLastPage());
        NextPageBtn.SetEnabled(CanShowNextPage());
    }
    public void MoveToTop()
    {
        // A normalized position of 1 is the top of a vertical ScrollRect.
        _scrollRect.verticalNormalizedPosition = 1;
    }
    public void MoveToBottom(float height = -1)
    {
        // Example: a 1000-tall content in a 300 viewport scrolls to 700. Passing 500 gives 200,
        // and any result below 0 becomes 0.
        if (height < 0)
        {
            height = _content.sizeDelta.y - _scrollRect.GetComponent<RectTransform>().sizeDelta.y;
        }
        else
        {
            height -= _scrollRect.GetComponent<RectTransform>().sizeDelta.y;
        }
        if (height < 0)
        {
            height = 0;
        }
        _content.anchoredPosition = new Vector2(0, height);
    }
    public virtual void MoveToIndex(int cellIndex)
    {
    }
    public void PlayAudio(int index)
    {
        if (index < 0)
        {
            return;
        }
        // Clips take precedence over paths for the same index. Example: with 2 clips and 4 paths,
        // index 1 plays a clip, 3 plays a path and 4 plays nothing.
        if (index < CellClickAudios.Count)
        {
            AudioPlayer.PlayUIClick(CellClickAudios[index]);
        }
        else if (index < AudioPaths.Count)
        {
            AudioPlayer.PlayUIClick(AudioPaths[index]);
        }
    }
}
/// <summary>
/// 里面的数据在更新内容时，Content的anchorPos会变化
/// </summary>
public enum TableCellDefaultPos
{
    Bottom,
    Top
}
