/*
 * Shows a dialog that lists explorable maps for auto quests in pages of four cells, with one tab
 * for main-line maps and one for activity maps. RefreshUI updates the running/allowed counter,
 * then ResetData rebuilds both map lists from the user's maps and the current quest activities;
 * its callback picks the tab and calls ChangeMap. ChangeMap moves the selection highlight, toggles
 * the arrows, grows the pooled cell list and fills the cells starting from pageIndex. The arrow
 * buttons scroll the content by about four cells by measuring cell rectangles rather than by
 * changing pageIndex. The finish, skip and cancel handlers all rerun RefreshUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

/// <summary>
/// 探索地图选择页面
/// </summary>
public class CanAutoQuestView : ViewController
{
    public ScrollRect scrollRect;
    public UIText questNum;
    public UIText noDataTip;
    public VELDEBEXButton leftBtn;
    public VELDEBEXButton rightBtn;
    /// <summary>
    /// Template cell in the scene; Awake puts it first in cellList and CreateCells clones it under
    /// the same parent.
    /// </summary>
    public AutoQuestMapCell mapCell;
    public VELDEBEXButton mainMapBtn;
    public VELDEBEXButton actMapBtn;
    public RectTransform selectedImage;
    /// <summary>
    /// Cells per page, the minimum number of cells CreateCells keeps, and the step the arrow
    /// buttons jump by.
    /// </summary>
    private const int mapCellCount = 4;
    /// <summary>
    /// UpdateCells starts at map index pageIndex times mapCellCount.
    /// </summary>
    private int pageIndex = 0;
    private MapType m_mapType;
    /// <summary>
    /// Set by the first ChangeMap; until then a tab click goes through even if it matches the
    /// stored m_mapType.
    /// </summary>
    private bool init = false;
    /// <summary>
    /// mapList holds main maps (map_type 0) and actMapList activity maps (map_type 2); ResetData
    /// refills both, each sorted by Config.sort.
    /// </summary>
    private List<MapModel> mapList = new List<MapModel>();
    private List<MapModel> actMapList = new List<MapModel>();
    /// <summary>
    /// Pool of cells in display order; it only grows, and index 0 is the scene template.
    /// </summary>
    private List<AutoQuestMapCell> cellList = new List<AutoQuestMapCell>();

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        cellList.Add(mapCell);
    }

    /// <summary>
    /// Explore is folded into Main, because ChangeMap and the cell code only branch on Main and
    /// Activity; the value is used by the next RefreshUI.
    /// </summary>
    public void SetMapType(MapType type)
    {
        if (type == MapType.Explore)
        {
            type = MapType.Main;
        }
        m_mapType = type;
    }

    public override void RefreshUI()
    {
        // Unity's overloaded equality makes this true for a destroyed view, so a refresh that
        // arrives after destruction does nothing.
        if(this == null)
        {
            return;
        }

        base.RefreshUI();
        // The list stays hidden until ResetData's callback has chosen a tab and filled the cells.
        scrollRect.viewport.SetActiveEx(false);

        UserLvupConfig lvConfig = ConfigModel<UserLvupConfig>.Get(PlayerModel.level);
        // Running auto quests against the cap for the player's level, e.g. 2 running with
        // map_explore 5 shows "2/5".
        questNum.text = AutoQuestModel.AutoQuestDict.Count + "/" + lvConfig.map_explore;

        ResetData(() => 
        {
            // The callback may run after the map request returns, when the view could already be
            // destroyed.
            if (this == null)
            {
                return;
            }

            // The Activity tab appears only if ResetData kept at least one activity map.
            actMapBtn.SetActiveEx(actMapList.Count > 0);
            scrollRect.viewport.SetActiveEx(true);

            if (m_mapType == MapType.Activity)
            {
                //如果类型是活动并且活动里没有完成的探索点时返回主线
                if(!AutoQuestMapCell.HaveFinishPoint(actMapList))
                {
                    m_mapType = MapType.Main;
                }
            }
            // ChangeMap runs even when the tab is unchanged, so the cells are redrawn with the
            // reloaded data.
            ChangeMap(m_mapType);
        });
        
    }

    public void OnMainMapBtnClick()
    {
        // Ignores a click on the tab already shown, but only once the first ChangeMap has drawn
        // it.
        if (init && m_mapType == MapType.Main)
        {
            return;
        }
       
        ChangeMap(MapType.Main);
        // After switching, scrolling stops and returns to the left edge so the new list starts at
        // its first map.
        scrollRect.velocity = Vector2.zero;
        scrollRect.horizontalNormalizedPosition = 0f;
    }

    public void OnActMapBtnClick()
    {
        if (init && m_mapType == MapType.Activity)
        {
            return;
        }

        ChangeMap(MapType.Activity);
        scrollRect.velocity = Vector2.zero;
        scrollRect.horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Order matters: the highlight and arrows depend only on m_mapType and list counts, while
    /// UpdateCells needs CreateCells to have made at least as many cells as there are maps.
    /// </summary>
    private void ChangeMap(MapType type)
    {
        init = true;
        //切换开关
        m_mapType = type;
        //设置选中
        SetSelectBtn();
        //检查左右切换按钮
        SetArrowEnable();
        //创建cell
        CreateCells();
        //设置Cell
        UpdateCells();
    }

    /// <summary>
    /// Reparents the single highlight image under the chosen tab button, first in sibling order so
    /// it draws behind the button's children, and stretches it over the button with full anchors
    /// and zero offsets.
    /// </summary>
    private void SetSelectBtn()
    {
        selectedImage.SetActiveEx(true);
        if(m_mapType == MapType.Main)
        {
            selectedImage.SetParent(mainMapBtn.transform, false);
        }
        else
        {
            selectedImage.SetParent(actMapBtn.transform, false);
        }

        selectedImage.SetAsFirstSibling();
        selectedImage.anchorMin = Vector2.zero;
        selectedImage.anchorMax = Vector2.one;
        selectedImage.offsetMin = selectedImage.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void ResetData(Callback callback = null)
    {

        // Keeps maps whose config time window is open and whose version_open is "yes"; of those,
        // only map_type 0 goes to the main list.
        var list = UserModel<MapModel, MapConfig>.ListWith((m) =>
        {
            return GameTimeTool.ConditionTime(m.Config) && m.Config.version_open == "yes";
        });

        //清空数据
        mapList.Clear();
        
        foreach(var e in list)
        {
            if(e.Config.map_type == 0)
            {
                AutoQuestMapCell.HaveExplorePoint(e);
                mapList.Add(e);
            }
        }

        // Ascending by the sort field; List.Sort is unstable, so equal sort values keep no
        // guaranteed order.
        mapList.Sort((m1, m2) =>
        {
            return m1.Config.sort.CompareTo(m2.Config.sort);
        });
        OperateActivityData activityData = ModelMgr.GetInstance().GetModel<OperateActivityData>();
        List<OperateActivityModel> actList = activityData.GetActivitiesByType(OperateActivityData.ActType.Quest);
        //过滤掉不在列表里的活动
        List<ActivityBannerConfig> configList = ActivityBannerConfig.GetValidConfigs();

        // Walks backwards so RemoveAt does not shift entries not yet checked; keeps only quest
        // activities whose act_id matches a valid banner config's event_id.
        for(int i = actList.Count - 1; i >= 0; i--)
        {
            if(!configList.Exists((cfg)=>
            {
                return cfg.event_id == actList[i].act_id;
            }))
            {
                actList.RemoveAt(i);
            }
        }

        // With no activity left, the callback runs at once without a server request, and the
        // Activity tab will be hidden.
        if(actList.Count == 0)
        {
            actMapList.Clear();

            if(callback!=null)
            {
                callback();
            }
            return;
        }


        actMapList.Clear();
        List<int> matchIDs = new List<int>();

        foreach (var e in actList)
        {
            // Activities whose map the user lacks are skipped; every other map id goes to the
            // request, but only map_type 2 maps go to the Activity list.
            MapModel m = UserModel<MapModel, MapConfig>.Get(e.map_id);
            if(m == null)
            {
                continue;
            }
            matchIDs.Add(e.map_id);
            if (m.Config.map_type == 2)
            {
                AutoQuestMapCell.HaveExplorePoint(m);
                actMapList.Add(m);
                
            }
        }


        //获取活动地图数据
        QuestRequest.GetMapsInfo(matchIDs.ToArray(), () =>
        {
            if (callback != null)
            {
                callback();
            }
        });
        
        actMapList.Sort((m1, m2) =>
        {
            return m1.Config.sort.CompareTo(m2.Config.sort);
        });
    }

    private void CreateCells()
    {
        // Grows the pool to the larger of the list count and 4 and never shrinks it, e.g. 6 main
        // maps with 4 cells clones 2 more, while 3 maps with 4 cells adds none.
        int initNums = 0;
        if (m_mapType == MapType.Main)
        {
            initNums = mapList.Count;
        }
        else if (m_mapType == MapType.Activity)
        {
             initNums = actMapList.Count;
        }

        initNums = Mathf.Max(initNums, mapCellCount);

        if(cellList.Count >= initNums)
        {
            return;
        }

        initNums = initNums - cellList.Count;

        for (int i = 0; i < initNums; i++)
        {
            AutoQuestMapCell cell = Instantiate(mapCell, mapCell.transform.parent, false);

            cellList.Add(cell);
        }
    }

    private void UpdateCells()
    {
        List<MapModel> data = null;
        if (m_mapType == MapType.Main)
        {
            data = mapList;
        }
        else if (m_mapType == MapType.Activity)
        {
            data = actMapList;
        }

        // An empty list shows the no-data tip and leaves the cells as they were.
        if(data.Count == 0)
        {
            noDataTip.gameObject.SetActiveEx(true);
            return;
        }

        noDataTip.gameObject.SetActiveEx(false);

        // Starts at the page's first map, pulled back so a short last page is filled: with 6 maps
        // and pageIndex 1, index 4 leaves 2, so it moves back 2 to index 2 and shows maps 2 to 5;
        // with 3 maps it goes to -1 and clamps to 0.
        int index = pageIndex * mapCellCount;
        int leftData = data.Count - index;

        if (leftData < mapCellCount)
        {
            index -= mapCellCount - leftData;
            if (index < 0)
            {
                index = 0;
            }
        }


        for(int i = 0; i < cellList.Count; i++)
        {
            int dataIndex = index + i;

            if (dataIndex < data.Count)
            {
                //渲染cell
                cellList[i].gameObject.SetActiveEx(true);
                cellList[i].SetInfo(data[dataIndex]);
            }
            else
            {
                // Cell 0 without data means the page lies past the list, so a later page scrolls
                // left and stops here; on page 0 it only logs.
                if(i == 0)
                {
                    if(pageIndex > 0)
                    {
                        //如果第1个cell对应的数据是空的
                        //则再调用左侧
                        OnLeftClick();
                        return;
                    }
                    else
                    {
                        Utils.Log("没有可以委托的探索点");
                    }
                }
                else if(dataIndex < mapCellCount)
                {
                    // Slots within the first four are cleared with SetInfo(null) instead of
                    // hidden, e.g. 2 maps clear cells 2 and 3; later slots are hidden.
                    cellList[i].SetInfo(null);
                }
                else
                {
                    //隐藏cell
                    cellList[i].gameObject.SetActiveEx(false);
                }
            }
        }

    }

    private void SetArrowEnable()
    {
        int count = 0;
        if (m_mapType == MapType.Main)
        {
            count = mapList.Count;
        }
        else if (m_mapType == MapType.Activity)
        {
            count = actMapList.Count;
        }

        // Both arrows show only when the list holds more than one page, e.g. 5 maps shows them and
        // 4 does not.
        leftBtn.SetActiveEx(count > mapCellCount);
        rightBtn.SetActiveEx(count > mapCellCount);
    }

    public void OnLeftClick()
    {
        //如果可视区域>内容区域
        if (scrollRect.content.rect.width <= scrollRect.viewport.rect.width)
        {
            // Content no wider than the viewport cannot scroll, so it is pinned at x 0.
            Vector2 post = scrollRect.content.anchoredPosition;
            post.x = 0;
            scrollRect.content.anchoredPosition = post;
            //Position = 0
            return;
        }

        //关闭滑动
        scrollRect.velocity = Vector2.zero;
        //由左至右
        var curIndex = 0;
        // The viewport's left edge in content coordinates, since the content moves left as
        // anchoredPosition.x falls.
        var curPX = -scrollRect.content.anchoredPosition.x;
        for(var i = 0; i < cellList.Count; i ++)
        {
            var rt = cellList[i].transform as RectTransform;
            //获取本地长宽
            var conners = new Vector3[4];
            rt.GetLocalCorners(conners);

            // Picks the first cell whose left edge, anchored x plus the x of local corner 1
            // (top-left), lies at or right of the viewport's left edge.
            if (rt.anchoredPosition.x + conners[1].x >= curPX)
            {
                curIndex = i;
                break;
            }
        }

        // Steps back four cells, or to cell 0 if that would not stay above 0: first visible cell 6
        // moves to 2, cell 4 moves to 0.
        if(curIndex > mapCellCount)
        {
            curIndex -= mapCellCount;
        }
        else
        {
            curIndex = 0;
        }

        var rt1 = cellList[curIndex].transform as RectTransform;
        //获取本地长宽
        var conners1 = new Vector3[4];
        rt1.GetLocalCorners(conners1);

        Vector2 post2 = scrollRect.content.anchoredPosition;
        // Moves the content so the target cell's left edge lines up with the viewport's left edge.
        post2.x = -(rt1.anchoredPosition.x + conners1[1].x);
        scrollRect.content.anchoredPosition = post2;
    }

    public void OnRightClick()
    {
        //如果可视区域>内容区域
        if (scrollRect.content.rect.width <= scrollRect.viewport.rect.width)
        {
            Vector2 post = scrollRect.content.anchoredPosition;
            post.x = 0;
            scrollRect.content.anchoredPosition = post;
            //Position = 0
            return;
        }

        //关闭滑动
        scrollRect.velocity = Vector2.zero;
        //由右至左
        var curIndex = 0;
        // The viewport's right edge in content coordinates.
        var curPX = -scrollRect.content.anchoredPosition.x + scrollRect.viewport.rect.width;
        for (var i = cellList.Count - 1; i >= 0; i--)
        {
            var rt = cellList[i].transform as RectTransform;
            //获取本地长宽
            var conners = new Vector3[4];
            rt.GetLocalCorners(conners);

            // Scanning from the end, picks the last cell whose right edge (local corner 2,
            // top-right) lies within the viewport.
            if (rt.anchoredPosition.x + conners[2].x <= curPX)
            {
                curIndex = i;
                break;
            }
        }

        // Steps forward four cells, clamped to the last cell: with 10 cells, last visible cell 3
        // moves to 7 and cell 7 moves to 9.
        if (curIndex < cellList.Count - mapCellCount)
        {
            curIndex += mapCellCount;
        }
        else
        {
            curIndex = cellList.Count - 1;
        }

        var rt1 = cellList[curIndex].transform as RectTransform;
        //获取本地长宽
        var conners1 = new Vector3[4];
        rt1.GetLocalCorners(conners1);


        Vector2 post2 = scrollRect.content.anchoredPosition;
        // Lines up the target cell's right edge with the viewport's right edge.
        post2.x = -(rt1.anchoredPosition.x + conners1[2].x - scrollRect.viewport.rect.width);
        scrollRect.content.anchoredPosition = post2;


    }

    #region Notify

    /// <summary>
    /// Each of these three handlers reruns the full RefreshUI, reloading counts, map lists and
    /// cells.
    /// </summary>
    private void __Quest_FinishAutoQuest()
    {
        RefreshUI();
    }

    private void __Quest_SkipAutoQuest()
    {
        RefreshUI();
    }

    private void __Quest_CancelAutoQuest()
    {
        RefreshUI();

        
    }

    #endregion
}
