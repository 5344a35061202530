/*
 * A dialog listing gathered rewards per building. Each RefreshUI takes the gather list from
 * TownRequest and merges duplicate item rewards into buildRewards, keyed by building uuid. It then
 * reloads the grid, whose cell sizes and contents are read from that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GatherBatchUnit
{
    public string build_uuid;
    public Reward reward;
}

public class TownGatherBatchView : ViewController, ITableViewDataSource
{
    public TableViewController Grid;
    public GameObject GetItemPrefab;
    private List<GatherBatchUnit> m_models;

    Dictionary<string, List<CRUnit>> buildRewards;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }
    
    public override void RefreshUI()
    {
        base.RefreshUI();
        ResetData();
        Grid.Reload();
    }

    

    void ResetData()
    {
        m_models = TownRequest.m_Gathers;

        MergeReward();
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public int OnCellCountGet(TableViewController table)
    {
        // A null gather list gives zero cells.
        return m_models?.Count ?? 0;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        if (index < 0 || m_models == null)
            return Vector2.zero;

        // Row height follows the number of merged rewards. Seven rewards make
        // TownGatherResCell.GetCellsize add two rows.
        var buildrewards = buildRewards[m_models[index].build_uuid];
        return TownGatherResCell.GetCellsize(buildrewards.Count);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var key = m_models[cell.Index].build_uuid;
        var buildrewards = buildRewards[key];
        var rscell = cell as TownGatherResCell;
        rscell.SetTownGather(key, buildrewards, GetItemPrefab);
    }





    /// <summary>
    /// Within one building, rewards with the same id are summed into a CopyUnit result, so 3 and
    /// then 4 of one item become a single entry of 7. The first unit seen for an id is stored as it
    /// is.
    /// </summary>
    void MergeReward() {
        foreach (var model in m_models) {
            Dictionary<int, CRUnit> dictionary = new Dictionary<int, CRUnit>(); //服务器给的收集cache，缓存每次收集，以物品id为key
            foreach (var r in model.reward) { //给出的每个建筑里的奖励
                if (dictionary.ContainsKey(r.id)) {
                    CRUnit r2 = CRUnit.CopyUnit(r);
                    r2.num = dictionary[r.id].num + r.num;
                    dictionary[r.id] = r2;
                }
                else {
                    dictionary.Add(r.id, r);
                }
            }
            if (buildRewards == null)
                buildRewards = new Dictionary<string, List<CRUnit>>();
            // A uuid already present keeps its earlier list. buildRewards is only ever added to,
            // so that first list is what later refreshes show.
            if (!buildRewards.ContainsKey(model.build_uuid)) {
                buildRewards.Add(model.build_uuid, dictionary.Values.ToList()); 
            }
        }
    }
}
