/*
 * Builds a row or grid of tab headers from TabEntrys and tracks which tab is selected. Reload
 * splits the control's width equally among the entries, reuses or instantiates TabItem headers,
 * positions each in its cell, and then reselects a tab. OnHeadClick hides the previous entry's
 * page, shows the new one, moves the separate SelectedTabItem overlay onto the chosen header, and
 * raises OnTabChange. RefreshHead pushes red-tip states to the headers and the overlay. Start
 * calls Reload, and BindTabs and Clear call it again after changing the entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class TabControl : MonoBehaviour
{

    /// <summary>
    /// Carries the selected index and that entry's page object, which may be null.
    /// </summary>
    [System.Serializable]
    public class TabHeaderEvent : UnityEvent<int, GameObject>
    {

    }

    public HorizontalLayoutGroup HorizontalLayout;
    public TabItem TabItemPrefab;
    /// <summary>
    /// One entry per header; indexes match those of TabHeads.
    /// </summary>
    public List<TabControlEntry> TabEntrys = new List<TabControlEntry>();
    /// <summary>
    /// Overlay drawn over the selected header. Start anchors it to the top-left, which is the
    /// origin GetTabAnchoredPosition assumes.
    /// </summary>
    public TabItem SelectedTabItem;
    public bool HeadAlignment = true;
    public TabHeaderEvent OnTabChange = new TabHeaderEvent();
    /// <summary>
    /// -1 means no tab is selected. Reload sets it to -1 before OnHeadClick, so no previous page is
    /// looked up.
    /// </summary>
    public int TabIndex = 0;  //当前选中的一级菜单
    protected RectTransform mSelectedTabRect;
    protected RectTransform mTabControlRect;   //一级菜单的区域
    private int mCacheRow;
    private int mCacheColumn;

    /// <summary>
    /// Negative puts every tab in row 0. A positive value wraps tabs into rows; for example, with 3
    /// columns index 4 lands in row 1, column 1.
    /// </summary>
    [HideInInspector]
    public int ColumnCount = -1;
    [HideInInspector]
    public Vector2 CellSize = Vector2.zero;
    public Vector2 OffSet = Vector2.zero;//偏移量
    /// <summary>
    /// Centre of the first cell, including OffSet.
    /// </summary>
    protected Vector2 InitPos = Vector2.zero;

    protected List<TabItem> TabHeads = new List<TabItem>();
    protected List<TabItem> mUnUsedTabItems = new List<TabItem>();
    protected Vector2 mSelectedTabSize = Vector2.zero;

    private Vector3 mCacheVector3 = Vector3.zero;

    private void Awake()
    {
        mTabControlRect = this.Rect();
    }

    /// <summary>
    /// Hides the prefab template and the overlay until a selection is made, then builds the
    /// headers.
    /// </summary>
    private void Start()
    {
        TabItemPrefab.gameObject.SetActiveEx(false);
        SelectedTabItem.gameObject.SetActiveEx(false);
        SelectedTabItem.Rect().anchorMin = new Vector2(0, 1);
        SelectedTabItem.Rect().anchorMax = new Vector2(0, 1);
        Reload();
    }

    /// <summary>
    /// Copies the entries into TabEntrys, so later changes to the passed list do not affect the
    /// control.
    /// </summary>
    public void BindTabs(List<TabControlEntry> entrys)
    {
        TabEntrys.Clear();
        TabEntrys.AddRange(entrys);
        Reload();
    }

    /// <summary>
    /// Destroys every header object. The following Reload has no entries, so it only hides the
    /// overlay.
    /// </summary>
    public void Clear()
    {
        TabEntrys.Clear();
        for (int i = TabHeads.Count - 1; i >= 0; i--)
        {
            var item = TabHeads[i];
            GameObject.Destroy(item.gameObject);
            TabHeads.RemoveAt(i);
        }
        Reload();
    }

    /// <summary>
    /// Does not call Reload; the new header appears on the next Reload.
    /// </summary>
    public void AddTab(string tabName)
    {
        var entry = new TabControlEntry();
        entry.TabHeadTitle = tabName;
        TabEntrys.Add(entry);
    }

    public void RemoveTab()
    {

    }

    /// <summary>
    /// Example: a rect 600 wide and 80 high with 3 entries gives cells of 200 by 80, and InitPos is
    /// (100 + OffSet.x, 40 + OffSet.y). With no entries, the overlay is hidden and the previous
    /// sizes are kept.
    /// </summary>
    protected void SetTabCellSize()
    {
        if (TabEntrys == null || TabEntrys.Count == 0)
        {
            if (SelectedTabItem != null)
            {
                SelectedTabItem.SetActiveEx(false);
            }
            return;
        }

        CellSize.y = mTabControlRect.rect.height;
        CellSize.x = mTabControlRect.rect.width / TabEntrys.Count;
        InitPos = new Vector2(CellSize.x * 0.5f + OffSet.x, CellSize.y * 0.5f + OffSet.y);
    }

    /// <summary>
    /// Every existing header is hidden first, and ResizeContent reactivates only as many as there
    /// are entries. An out-of-range TabIndex falls back to 0.
    /// </summary>
    public void Reload()
    {
        SetTabCellSize();
        UpdateTabCells();
        ResizeContent();

        int tabIndex = TabIndex;
        if (tabIndex < 0 || tabIndex >= TabEntrys.Count)
        {
            tabIndex = 0;
        }
        TabIndex = -1;
        OnHeadClick(tabIndex);
    }

    void Click()
    {
        OnHeadClick(0);
    }

    protected void UpdateTabCells()
    {
        for (int i = 0, cnt = TabHeads.Count; i < cnt; i++)
        {
            TabItem tabItem = TabHeads[i];
            tabItem.gameObject.SetActiveEx(false);
        }
    }

    /// <summary>
    /// 设置tabhead
    /// </summary>
    private void ResizeContent()
    {
        // The layout group is disabled while headers are placed by hand and enabled again
        // afterwards.
        HorizontalLayout.enabled = false;
        for (int i = 0, icnt = TabEntrys.Count; i < icnt; i++)
        {
            TabItem tabitem;
            if (TabHeads.Count > i)
            {
                tabitem = TabHeads[i];
            }
            else
            {
                tabitem = GetTabItem();
                TabHeads.Add(tabitem);
            }
            tabitem.gameObject.SetActiveEx(true);
            tabitem.SetInfo(TabEntrys[i].TabHeadTitle);
            tabitem.Header = this;
            tabitem.HeadIndex = i;
            tabitem.transform.localPosition = GetTabAnchoredPosition(tabitem);
        }
        HorizontalLayout.enabled = true;
    }

    protected TabItem GetTabItem()
    {
        // New headers are parented under this control.
        GameObject item = Object.Instantiate(TabItemPrefab.gameObject, transform);
        return item.GetComponent<TabItem>();
    }

    /// <summary>
    /// 显示左边一级菜单内容
    /// </summary>
    /// <param name="index"></param>
    public void OnHeadClick(int index)
    {
        // Before any header exists, the index is only remembered, so the next Reload selects it.
        // Indexes at or past the header count are ignored.
        if (TabHeads.Count == 0)
        {
            this.TabIndex = index;
            return;
        }

        if (index >= TabHeads.Count)
        {
            return;
        }

        if (TabEntrys.Count == 0)
        {
            return;
        }

        // 关闭老的tab page
        if (TabIndex > -1)
        {
            TabControlEntry lastEntry = TabEntrys[TabIndex];
            if (lastEntry.TabPage != null)
            {
                lastEntry.TabPage.SetActiveEx(false);
            }
        }

        // 显示新的tab page
        TabIndex = index;
        TabControlEntry entry = TabEntrys[TabIndex];
        if (entry.TabPage != null)
        {
            entry.TabPage.SetActiveEx(true);
        }

        if (SelectedTabItem != null)
        {
            SelectedTabItem.SetInfo(entry.TabHeadTitle);
            SelectedTabItem.SetRedTip(false); // 屏蔽选中的红点
            mSelectedTabRect = SelectedTabItem.GetComponent<RectTransform>();
            // The overlay takes the selected header's cell position and the cell size, so it
            // covers that header exactly.
            mSelectedTabRect.anchoredPosition = GetTabAnchoredPosition(TabHeads[TabIndex]);
            mSelectedTabRect.sizeDelta = CellSize;
            SelectedTabItem.SetActiveEx(true);
        }
        OnTabChange.Invoke(TabIndex, entry.TabPage);
    }

    /// <summary>
    /// Stores the row and column for an index in cache fields read by GetTabAnchoredPosition.
    /// </summary>
    private void SetCache(int tabIndex)
    {
        if (ColumnCount < 0)
        {
            mCacheRow = 0;
            mCacheColumn = tabIndex;
        }
        else
        {
            mCacheRow = tabIndex / ColumnCount;
            mCacheColumn = tabIndex % ColumnCount;
        }
    }

    /// <summary>
    /// Example: with cells of 200 by 80, InitPos (100, 40) and one row, index 2 gives (500, -40). y
    /// grows downward as negative values from the top edge.
    /// </summary>
    private Vector2 GetTabAnchoredPosition(TabItem tabItem)
    {
        SetCache(tabItem.HeadIndex);
        mCacheVector3 = Vector3.zero;
        mCacheVector3.x = CellSize.x * mCacheColumn + InitPos.x;
        mCacheVector3.y = -InitPos.y - CellSize.y * mCacheRow;

        return mCacheVector3;
    }

    /// <summary>
    /// States beyond the number of headers are ignored. The overlay receives the selected tab's
    /// state, which can show a tip that OnHeadClick turned off.
    /// </summary>
    public void RefreshHead(bool[] redStates)
    {
        int redStateCnt = redStates.Length;
        int tabItemCnt = TabHeads.Count;
        for (int i = 0; i < redStateCnt; i++)
        {
            if (i < tabItemCnt)
            {
                TabHeads[i].SetRedTip(redStates[i]);
            }
        }
        if (TabIndex > -1 && TabIndex < redStateCnt)
        {
            SelectedTabItem.SetRedTip(redStates[TabIndex]);
        }
    }

    /// <summary>
    /// Keeps the overlay's visibility in step with the control's enabled state.
    /// </summary>
    void OnEnable()
    {
        if (SelectedTabItem != null)
        {
            SelectedTabItem.gameObject.SetActiveEx(true);
        }
    }

    void OnDisable()
    {
        if (SelectedTabItem != null)
        {
            SelectedTabItem.gameObject.SetActiveEx(false);
        }
    }
    /// <summary>
    /// 设置按钮灰钮
    /// </summary>
    /// <param name="index"></param>
    /// <param name="isGray"></param>
    public void SetBtnState(int index, bool isGray)
    {
        VELDEBEXButton btn = TabHeads[index].GetComponentInChildren<VELDEBEXButton>();
        if (btn != null)
        {
            btn.SetEnabled(isGray);
        }
    }
}

/// <summary>
/// Describes one tab: the header title and an optional page that is shown while the tab is
/// selected.
/// </summary>
[System.Serializable]
public class TabControlEntry
{
    public string TabHeadTitle;
    public GameObject TabPage;
    public bool NeedRedTip = false;

    public TabControlEntry()
    {
    }

    public TabControlEntry(string headName)
    {
        TabHeadTitle = headName;
    }

    public TabControlEntry(string headName, GameObject page)
    {
        TabHeadTitle = headName;
        TabPage = page;
    }
}
