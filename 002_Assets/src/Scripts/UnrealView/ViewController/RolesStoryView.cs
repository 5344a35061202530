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
        StoryModel model = m_Storys[cell.Index];
        if (model.State == StoryState.Locked)
            return;
        StoryRequest.StoryOpen(model);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
