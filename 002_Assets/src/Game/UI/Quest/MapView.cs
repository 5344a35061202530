/*
 * Shows main maps that pass GameTimeTool.ConditionTime and have version_open "yes", sorted by
 * config sort, in pages of five. When a page changes, its cell receives the whole list and the
 * index range for that page.
 */
using System.Collections.Generic;

/// <summary>
/// 地图选择: 主线地图按页排列, 点击地图进入探索
/// </summary>
public class MapView : ViewController
{
    public PageViewController Page;

    private const int MapCountInPage = 5;
    private List<MapModel> _maps = new List<MapModel>();

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }

    protected override void Awake()
    {
        base.Awake();
        Page.OnPageChange.AddListener(OnPageChange);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        _maps = UserModel<MapModel, MapConfig>.ListWith(m =>
        {
            return m.Config.map_type == (int)MapType.Main && GameTimeTool.ConditionTime(m.Config) && m.Config.version_open == "yes";
        });
        _maps.Sort((m1, m2) => m1.Config.sort.CompareTo(m2.Config.sort));
        // Ceiling division: 11 maps give 3 pages, and 0 maps give 0.
        Page.PageCount = (_maps.Count + MapCountInPage - 1) / MapCountInPage;
        Page.Reload();
    }

    /// <summary>
    /// On the last page the end index can pass the list size. Example: with 11 maps, page 2 gets
    /// the range 10 to 15.
    /// </summary>
    public void OnPageChange(PageViewCell cell, int index)
    {
        (cell as MapItemPage).SetMaps(_maps, index * MapCountInPage, (index + 1) * MapCountInPage);
    }
}
