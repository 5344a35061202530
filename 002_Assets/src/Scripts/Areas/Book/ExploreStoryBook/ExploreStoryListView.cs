/*
 * Tab list of exploration map events whose contents are pushed in from outside through SetData,
 * which swaps the list, reloads the grid and scrolls back to the top. Clicking a row opens the AVG
 * scene with that event's begin and after scripts passed as a two-element array.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExploreStoryListView : SubTabBookBriefInfoView<MapEventConfig>
{
    public float ContentHeight;
    public ExploreStoryListView() { }

    protected override void Awake()
    {
        base.Awake();
        GridCellVector2 = new Vector2(500, 100);
    }

    public override void RefreshUI()
    {
        GridView.Reload();
    }

    public void SetData(List<MapEventConfig> eventConfigs)
    {
        PageBookConfigs = eventConfigs;
        GridView.Reload();
        GridView.MoveToTop();
    }

    public override void OnCellClick(TableViewController table, TableViewCell cell)
    {
        NavigateController.SwitchState = SceneSwitchState.BookToAvg;
        var mapconfig = PageBookConfigs[cell.Index];
        YLAVGView.SwitchToAVG(new[] { mapconfig.script_begin, mapconfig.script_after });
    }

    public override void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        ((ExploreStoryBookItem)cell).SetBookConfig(PageBookConfigs[cell.Index]);
    }
}
