/*
 * Multiplayer boss list page with tabs for bosses found by friends, world bosses and battles
 * joined. Choosing a tab sends the matching request with ResetData as its callback, which copies
 * that tab's static list into m_Bosses and reloads the table. The class is also the table's data
 * source: it uses the history cell for every row and opens the boss info view on click.
 */
using System.Collections.Generic;
using UnityEngine;

// 多人Boss：0 好友发现, 1 世界, 2 参与过的战斗
public class MultyBossView : ViewController, ITableViewDataSource
{
    public TableViewController Table;
    public UIText CountText;

    private int m_TabIndex = 0;
    private List<MultyBossModel> m_Bosses = new List<MultyBossModel>();

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public void SetTabIndex(int index)
    {
        m_TabIndex = index;
        Callback cb = ResetData;
        // Any index other than 0 or 1 falls through to the fought-battles request.
        switch (index)
        {
            case 0:
                MultyBossRequest.MultyBossFriend(cb);
                break;
            case 1:
                MultyBossRequest.MultyBossWorld(cb);
                break;
            default:
                MultyBossRequest.MultyBossFight(cb);
                break;
        }
    }

    public void OnTabChanged(int index, GameObject go)
    {
        SetTabIndex(index);
    }

    private void ResetData()
    {
        m_Bosses.Clear();
        List<MultyBossModel> list;
        // Reads m_TabIndex when the callback runs, so if the tab changed before a response
        // arrives, the newer tab's list is shown.
        switch (m_TabIndex)
        {
            case 0:
                list = MultyBossFriendList.List;
                break;
            case 1:
                list = MultyBossWorldList.List;
                break;
            default:
                list = MultyBossFightList.List;
                break;
        }
        // A null list leaves the table empty, since m_Bosses was already cleared.
        if (list != null)
        {
            m_Bosses.AddRange(list);
        }
        RefreshUI();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        if (MultyBossUser.User != null)
        {
            // The count is updated only when MultyBossUser.User exists; otherwise it keeps its
            // previous text.
            CountText.text = MultyBossUser.User.leftCount + "/" + MultyBossUser.User.maxCount;
        }
        Table.Reload();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MultyBossHistoryCell.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Bosses.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        MultyBossModel model = m_Bosses[cell.Index];
        (cell as MultyBossHistoryCell).SetModel(model, model.source);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        MultyBossModel model = m_Bosses[cell.Index];
        Navigation.OpenViewAsync<MultyBossInfoView>(false, ret =>
        {
            (ret as MultyBossInfoView).SetModel(model);
        });
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public void OnSearchClick()
    {
        Navigation.OpenViewAsync<MultyBossSearchView>(false, null);
    }
}
