/*
 * Shows pages of maps that have explore-story entries, then the explore points of a picked map,
 * then opens the story list for a picked point. Awake makes this object the data source of both
 * tables, prepares the explore-story configs in BookModel and asks the server for book info. The
 * reply runs Gallery, which builds the map list and hands it to the pager. Each page change goes
 * through ShowPage, which empties the explore list, so a map must be clicked again after paging. A
 * map or point counts as lit when any of its story entries has IsGet set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 探索剧情图鉴：一页页列出有剧情的地图，选地图列出它的探索点，选探索点打开它的剧情列表(ExploreStoryListView)；
/// 看过剧情的事件(Gallery/get)点亮它的探索点和地图
/// </summary>
public class ExploreStoryBookView : ViewController, ITableViewDataSource
{
    public GridListController MapGrid;
    public TableViewController ExploreList;
    public UIText PageText;

    protected Pager<MapConfig> mPager = new Pager<MapConfig>();
    protected List<MapConfig> mMaps = new List<MapConfig>();
    protected List<MapExploreConfig> mExplores = new List<MapExploreConfig>();

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }

    protected override void Awake()
    {
        base.Awake();
        // One object serves both tables, so every data-source callback tells them apart by
        // comparing the table argument with MapGrid.
        MapGrid.DataSource = ExploreList.DataSource = this;
        BookModel.JumpViewName = ViewName;
        BookModel.JumpTabIndex = 0;
        BookModel.SelectedBookType = BookType.Story;
        BookModel.SelectedBookTabType = BookTabType.Story_Explore;
        // Called before the request whose callback, Gallery, filters
        // BookModel.ExploreStoryBookConfigs.
        BookModel.SetExploreStoryBookInfos();
        // Registered before Gallery can run, so page changes made through the pager land in
        // ShowPage.
        mPager.SetChangeAction(ShowPage);
        BookRequest.GetBookInfo(Gallery);
    }

    public void Gallery()
    {
        List<MapConfig> maps = new List<MapConfig>();
        foreach (var map in ConfigModel<MapConfig>.Datas.Values)
        {
            // Maps with no story entries are skipped. IsGet is written onto the config instance
            // held by ConfigModel<MapConfig>.
            var events = BookModel.ExploreStoryBookConfigs.ConfigListWith(e => e.map_id == map.map_id);
            if (events.Count == 0) continue;
            map.IsGet = events.Exists(e => e.IsGet);
            maps.Add(map);
        }
        // Orders by sort, with ties broken by map_id: sort 2/id 5 comes before sort 2/id 7, and
        // both come after any sort 1.
        maps.Sort((a, b) => a.sort != b.sort ? a.sort.CompareTo(b.sort) : a.map_id.CompareTo(b.map_id));
        mPager.SetData(maps).Refresh();
    }

    protected void ShowPage()
    {
        mMaps = mPager.GetData();
        PageText.text = mPager.PageIndex.ToString();
        // Cleared on every page so the explore list never shows the points of a map that is off
        // this page.
        mExplores.Clear();
        MapGrid.Reload();
        ExploreList.Reload();
    }

    public void OnNextClick()
    {
        mPager.Next();
    }

    public void OnPrevClick()
    {
        mPager.Previous();
    }

    public int OnCellCountGet(TableViewController table)
    {
        return table == MapGrid ? mMaps.Count : mExplores.Count;
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return table == MapGrid ? new Vector2(125, 135) : new Vector2(500, 100);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        if (table == MapGrid)
        {
            ((ExploreStoryBookMapItem)cell).SetBookConfig(mMaps[cell.Index]);
        }
        else
        {
            ((ExploreStoryExploreBookItem)cell).SetBookConfig(mExplores[cell.Index]);
        }
    }

    /// <summary>
    /// 点亮的地图列出探索点，点亮的探索点打开剧情列表
    /// </summary>
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        if (table == MapGrid)
        {
            MapConfig map = mMaps[cell.Index];
            // Clicking an unlit map does nothing and leaves the current explore list as it is.
            if (!map.IsGet) return;
            mExplores.Clear();
            foreach (var explore in ConfigModel<MapExploreConfig>.Datas.Values)
            {
                // The event lookup runs before the map check, so it happens for every explore
                // config, not only this map's.
                var events = BookModel.ExploreStoryBookConfigs.ConfigListWith(e => e.explore_id == explore.explore_id);
                if (explore.map_id != map.map_id || events.Count == 0) continue;
                explore.IsGet = events.Exists(e => e.IsGet);
                mExplores.Add(explore);
            }
            // Orders by index, with ties broken by explore_id.
            mExplores.Sort((a, b) => a.index != b.index ? a.index.CompareTo(b.index) : a.explore_id.CompareTo(b.explore_id));
            ExploreList.Reload();
            return;
        }
        MapExploreConfig config = mExplores[cell.Index];
        if (!config.IsGet) return;
        // The matching stories are collected now and handed to the list view once it has opened
        // asynchronously.
        var stories = BookModel.ExploreStoryBookConfigs.ConfigListWith(e => e.explore_id == config.explore_id);
        Navigation.OpenViewAsync<ExploreStoryListView>(true, ret =>
        {
            ((ExploreStoryListView)ret).SetData(stories);
        });
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
