/*
 * Dialog that lists rank reward brackets in a table and acts as that table's data source. SetModel
 * must run before the table reloads: it stores the list and starts every entry expanded. Cells
 * report toggles through ChangeCellState. The stored flags set each row's height through
 * RankRewardCell.GetCellSize and are passed back to each cell when it is bound.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankRewardView : ViewController, ITableViewDataSource {
    public override ViewQueue MyViewQueue {
        get {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType {
        get {
            return AidViewType.None;
        }
    }

    public TableViewController Table;

    private List<RankRewardModel> m_rankRewardList;
    /// <summary>
    /// One expanded flag per reward entry, indexed like the list. The view keeps it so each flag
    /// stays with its entry and not with whichever cell is bound to it.
    /// </summary>
    private bool[] cellState;

    public void SetModel(List<RankRewardModel> rankRewardList) {
        m_rankRewardList = rankRewardList;
        cellState = new bool[rankRewardList.Count];
        for (int i = 0; i < cellState.Length; i++) {
            cellState[i] = true;
        }
    }
    public override void RefreshUI() {
        base.RefreshUI();
        Table.Reload();
    }

    public void ChangeCellState(int index, bool state) {
        cellState[index] = state;
        (Table as VFreeListController).RecalculateSize();
    }

    public void OnCellClick(TableViewController table, TableViewCell cell) {
    }

    public int OnCellCountGet(TableViewController table) {
        return m_rankRewardList == null ? 0 : m_rankRewardList.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell) {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index) {
        return m_rankRewardList == null ? Vector2.zero : RankRewardCell.GetCellSize(m_rankRewardList[index].reward.Count, cellState[index]);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell) {
        (cell as RankRewardCell).SetReward(m_rankRewardList[cell.Index], cellState[cell.Index]);
    }
}
