/*
 * Story overview page listing main, town or activity stories according to the static m_StoryTag,
 * which keeps the last tab chosen. The static Play is the shared entry point for list cells and
 * other pages. It checks the entry conditions and the previous story, records the current story,
 * sets the return state and switches to the AVG scene.
 */
using System.Collections.Generic;
using UnityEngine;

// 剧情总览：主线 / 小镇 / 活动
public class RolesStoryView : ViewController, ITableViewDataSource
{
    public static StoryTag m_StoryTag = StoryTag.MainStory;

    public TableViewController Table;
    public ActivityStoryPage ActivityPage;

    private List<StoryModel> m_Storys = new List<StoryModel>();

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public void OnChangeTag(StoryTag tag)
    {
        m_StoryTag = tag;
        RefreshUI();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        m_Storys.Clear();
        Dictionary<int, StoryModel> storys;
        // ActivityStory and MainStory pick their own dictionaries; any other tag falls back to
        // town stories.
        switch (m_StoryTag)
        {
            case StoryTag.ActivityStory:
                storys = StoryModel.ActivityStorys;
                break;
            case StoryTag.MainStory:
                storys = StoryModel.MainStorys;
                break;
            default:
                storys = StoryModel.TownStorys;
                break;
        }
        m_Storys.AddRange(storys.Values);
        Table.Reload();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MainStoryIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Storys.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MainStoryIcon).SetModel(m_Storys[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        Play(m_Storys[cell.Index], SceneSwitchState.StoryListToAvg);
    }

    /// <summary>
    /// 点一条剧情（如 SpecialStoryPage）：未解锁的提示原因，解锁的播放，看完 MainScene 按 state 回到列表
    /// </summary>
    public static void Play(StoryModel model, SceneSwitchState state)
    {
        StoryModel pre = model.GetLastStory();
        // Play is blocked when the config cannot be entered, or when a previous story exists and
        // is not Done.
        if (!model.Config.CanEnter() || (pre != null && pre.State != StoryState.Done))
        {
            // If the config can be entered, the block comes from the unfinished previous story, so
            // text 10900002 is shown; otherwise the config's own condition tip is shown.
            TextChangedView.AddChangedAndShow(model.Config.CanEnter() ? TextConfig.Tr(10900002) : model.Config.GetConditionTip());
            return;
        }
        // Records the story being played and hands its town config to the AVG side before the
        // return state is set and the scene switches.
        StoryRequest.CurrentAVG = model;
        StoryTownConfig.SetConfigToAVG(model.StoryTownConfig);
        NavigateController.SwitchState = state;
        YLAVGView.SwitchToAVG(model.Config.get_file_name());
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    // 回到列表时剧情的完成可能还没应答
    public void __Story_TownStoryMark()
    {
        RefreshUI();
    }
}
