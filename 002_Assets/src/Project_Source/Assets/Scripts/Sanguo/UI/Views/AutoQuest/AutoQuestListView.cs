/*
 * Builds and shows the table of dispatch slots. ResetDate derives one slot per distinct
 * map_explore value in the level-up config, with each slot's unlock level. It then places the
 * current quests into slots by keys counting up from 1, along with their total durations. Every
 * refresh handler and quest event rebuilds this data and reloads the grid. Cell clicks either
 * finish an ended quest, open its overview, or open the dispatch picker for an empty slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutoQuestListView : ViewController, ITableViewDataSource
{
    public TableViewController Grid;
    public override ViewQueue MyViewQueue => ViewQueue.DialogView;

    private MapType _mapType;
    private Dictionary<int, AutoQuestCellState> _cellStates = new Dictionary<int, AutoQuestCellState>();

    public override AidViewType MyAidType => AidViewType.None;

    public void SetMapType(MapType mapType)
    {
        _mapType = mapType;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        ResetDate();
        Grid.Reload();
    }

    /// <summary>
    /// 数据整合
    /// </summary>
    private void ResetDate()
    {
        // The duration keys are parsed to ints and sorted, so a quest's time_index picks durations
        // in ascending order.
        int[] timeStepArrar = new int[ConfigModel<GameConfigConfig>.User.MapExploreTime.Count];
        {
            int count = 0;
            foreach (var key in ConfigModel<GameConfigConfig>.User.MapExploreTime.Keys)
            {
                timeStepArrar[count] = key.ToInt();
                count++;
            }
        }
        Array.Sort(timeStepArrar);


        //等级上架信息
        foreach (var config in ConfigModel<UserLvupConfig>.Datas.Values)
        {
            // Slots are keyed by the map_explore count. When several levels share a count,
            // CheckLevel keeps the lowest, so the slot unlocks at the first level that grants it.
            if (_cellStates.ContainsKey(config.map_explore))
            {
                //必须是用最低等级解锁
                _cellStates[config.map_explore].CheckLevel(config.level_id);
            }
            else
            {
                AutoQuestCellState _cellstate = new AutoQuestCellState();
                _cellstate.CheckLevel(config.level_id);
                _cellStates[config.map_explore] = _cellstate;
            }
        }

        int allCount = _cellStates.Count;
        int quest_count = 0;

        // Quests fill slots 1, 2, 3 in dictionary enumeration order; a missing slot key or an
        // out-of-range time_index throws.
        foreach (var quest in AutoQuestModel.AutoQuestDict)
        {
            quest_count++;
            _cellStates[quest_count].autoQuest = quest.Value;
            // For example, time_index 0 takes the shortest configured duration as the bar's total.
            _cellStates[quest_count].timeStep = timeStepArrar[_cellStates[quest_count].autoQuest.time_index];
        }

        // Slots past the last quest are emptied, so quests that finished or were cancelled since
        // the last refresh no longer show.
        if (quest_count < allCount)
        {
            for (int i = quest_count + 1; i <= allCount; i++)
            {
                _cellStates[i].autoQuest = null;
            }
        }
    }

    /// <summary>
    /// Finish, cancel and skip events all just rebuild the data and reload.
    /// </summary>
    public void __Quest_FinishAutoQuest()
    {
        RefreshUI();
    }

    public void __Quest_CancelAutoQuest()
    {
        RefreshUI();
    }

    public void __Quest_SkipAutoQuest()
    {
        RefreshUI();
    }

    #region Grid

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every cell uses the same fixed size.
        return new Vector2(464, 220);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _cellStates.Count;
    }

    /// <summary>
    /// Table indices start at 0 while slot keys start at 1, hence the +1 here and in the click
    /// handlers.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as AutoQuestIcon).SetAutoQuest(_cellStates[cell.Index + 1]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        AutoQuestCellState _autoQuestCellState = _cellStates[cell.Index + 1];
        if (_autoQuestCellState.openState)
        {
            //未锁定
            if (_autoQuestCellState.autoQuest != null)
            {
                // An ended quest is collected straight from the click by sending the finish
                // request with its explore id; a running one opens its overview instead.
                if (_autoQuestCellState.autoQuest.endtime <= GameTimeTool.ServerTime())
                {
                    QuestRequest.explore_id = _autoQuestCellState.autoQuest.explore_id;
                    QuestRequest.FinishAutoQuest();
                }
                else
                {
                    Navigation.OpenViewAsync<AutoQuestOverView>(false, (ret) =>
                    {
                        (ret as AutoQuestOverView).SetQuestInfo(_autoQuestCellState.autoQuest.explore_id);
                    });
                }
            }
            else
            {
                // An open, empty slot opens the dispatch picker for the current map type; locked
                // slots ignore clicks.
                Navigation.OpenViewAsync<CanAutoQuestView>(ViewHideType.HideTop, (ret) =>
                {
                    (ret as CanAutoQuestView).SetMapType(_mapType);
                });
            }
        }
    }

    /// <summary>
    /// A long press only opens the overview, and only for an open slot that holds a quest, even one
    /// that has ended.
    /// </summary>
    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        AutoQuestCellState _autoQuestCellState = _cellStates[cell.Index + 1];
        if (_autoQuestCellState.openState && _autoQuestCellState.autoQuest != null)
        {
            Navigation.OpenViewAsync<AutoQuestOverView>(false, (ret) =>
            {
                (ret as AutoQuestOverView).SetQuestInfo(_autoQuestCellState.autoQuest.explore_id);
            });
        }
    }

    #endregion
}
