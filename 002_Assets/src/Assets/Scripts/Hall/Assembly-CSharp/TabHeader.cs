/*
 * Builds a row or grid of tab heads from TabTargets on Start, keeps one target page active at a
 * time, moves the SelectedHead overlay onto the chosen head and raises OnTabChange. TabHeads is
 * filled one head per target in array order, so TabIndex indexes both lists. Start must run before
 * clicks or RefreshHead can use the heads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class TabTarget
{
    public string TabHeadString;
    public GameObject TabPage;
    public bool NeedRedTip;

    public TabTarget() { }

    public TabTarget(string headName, GameObject tabGo)
    {
        TabHeadString = headName;
        TabPage = tabGo;
    }
}

public class TabHeader : MonoBehaviour
{
    public TabHead HeadPrefab;
    public TabHead SelectedHead;
    public TabTarget[] TabTargets;
    public bool HeadAlignment = true;
    //选项卡
    protected List<TabHead> TabHeads = new List<TabHead>();
    //当前选中的tab
    public int TabIndex;

    [Serializable]
    public class TabHeaderEvent : UnityEngine.Events.UnityEvent<int, GameObject> { }
    public TabHeaderEvent OnTabChange = new TabHeaderEvent();
    private RectTransform selectedTrans;
    
    //不限制行和列
    [HideInInspector]
    public int ColumnCount = -1;
    [HideInInspector]
    public Vector2 CellSize = Vector2.zero;
    public Vector2 OffSet = Vector2.zero;
    private Vector2 InitPos = Vector2.zero;

    void Start()
    {
        HeadPrefab.gameObject.SetActiveEx(false);
        selectedTrans = SelectedHead.GetComponent<RectTransform>();

        float x = HeadPrefab.transform.localPosition.x;
        float y = HeadPrefab.transform.localPosition.y;

        // Every head is placed relative to the prefab's own local position, shifted by OffSet.
        InitPos = new Vector2(x + OffSet.x, y + OffSet.y);
        // With no column limit the step is (prefab width, 0). Example: width 120 and InitPos (10,
        // 0) put head 2 at x = 250.
        if (ColumnCount == -1)
        {
            x = HeadPrefab.Rect().sizeDelta.x;
            CellSize = new Vector2(x, 0);
        }
        //创建选项卡
        int row = -1;
        int column = -1;
        for (int i = 0, cnt = TabTargets.Length; i < cnt; i++)
        {
            TabHead tabhead = GameObject.Instantiate(HeadPrefab.gameObject, this.transform).GetComponent<TabHead>();
            tabhead.gameObject.SetActiveEx(true);
            tabhead.SetInfo(TabTargets[i].TabHeadString);
            tabhead.Header = this;
            tabhead.HeadIndex = i;
            TabHeads.Add(tabhead);
            // With a column limit, heads wrap into rows, e.g. ColumnCount 3 puts i = 4 at row 1,
            // column 1.
            if (ColumnCount < 0)
            {
                row = 0;
                column = i;
            }
            else
            {
                row = i / ColumnCount;
                column = i % ColumnCount;
            }
            tabhead.transform.localPosition = new Vector3(CellSize.x * column + InitPos.x, InitPos.y + CellSize.y * row, 0);
        }
        int headIndex = TabIndex;
        //选定默认标签
        if (headIndex < 0 || headIndex >= TabHeads.Count)
        {
            headIndex = TabHeads.Count - 1;
        }
        // Resetting to -1 stops OnHeadClick from hiding a page as if it had been selected before.
        TabIndex = -1;
        OnHeadClick(headIndex);
    }

    //选择选项卡
    public void OnHeadClick(int index)
    {
        // Before any heads exist, the index is only recorded and no page is touched.
        if (TabHeads.Count == 0)
        {
            TabIndex = index;
            return;
        }
        if (index >= TabHeads.Count)
        {
            return;
        }
        //保存选项卡，非第一次则关闭之前的选项卡
        if (TabIndex > -1)
        {
            //关闭前一个窗口
            TabTarget lastTarget = TabTargets[TabIndex];
            if (lastTarget.TabPage != null)
            {
                lastTarget.TabPage.SetActiveEx(false);
            }
        }
        // The previous page is hidden before the new one is shown; clicking the current tab hides
        // and re-shows the same page and still raises OnTabChange.
        TabIndex = index;
        TabTarget currentTarget = TabTargets[TabIndex];
        if (currentTarget.TabPage != null)
        {
            currentTarget.TabPage.SetActiveEx(true);
        }

        // SelectedHead is a separate head drawn over the chosen one: it copies the caption, moves
        // to that head's world position and starts with its red tip cleared.
        if (SelectedHead != null)
        {
            SelectedHead.SetInfo(currentTarget.TabHeadString);
            TabHead SelectedItem = TabHeads[TabIndex];
            SelectedHead.GetComponent<RectTransform>().position = SelectedItem.GetComponent<RectTransform>().position;
            SelectedHead.SetRedTip(false);
        }
        //回调
        OnTabChange.Invoke(TabIndex, currentTarget.TabPage);
    }

    /// <summary>
    /// redStates is read by tab index; entries past the head count are ignored, and the overlay
    /// takes the current tab's state, overriding the tip cleared on click.
    /// </summary>
    public void RefreshHead(bool[] redStates)
    {
        int len = redStates.Length;
        int cnt = TabHeads.Count;
        for (int i = 0; i < len; i++)
        {
            if (i < cnt)
            {
                TabHeads[i].SetRedTip(redStates[i]);
            }
        }
        if (TabIndex > -1 && TabIndex < len)
        {
            SelectedHead.SetRedTip(redStates[TabIndex]);
        }
    }

    /// <summary>
    /// The overlay's visibility follows this component's enabled state.
    /// </summary>
    void OnEnable()
    {
        if(SelectedHead != null)
        {
            SelectedHead.gameObject.SetActiveEx(true);
        }
    }

    void OnDisable()
    {
        if (SelectedHead != null)
        {
            SelectedHead.gameObject.SetActiveEx(false);
        }
    }

    public void SetBtnState(int index, bool isGray)
    {
        VELDEBEXButton beautifulBtn = TabHeads[index].GetComponentInChildren<VELDEBEXButton>();
        if (beautifulBtn != null)
        {
            // isGray is passed unchanged to the first VELDEBEXButton found under that head.
            beautifulBtn.SetEnabled(isGray);
        }
    }
}
