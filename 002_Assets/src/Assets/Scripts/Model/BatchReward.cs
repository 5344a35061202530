/*
 * Shows a dialog that lists batch rewards. Start fetches the list from RewardModel, sizes the
 * panel and the scroll area so every row fits, then calls RewardModel.ResetData. The list view is
 * its own table data source: it reports the row count and a fixed row size, and fills each
 * BatchRewardIcon cell from the reward at that cell's index. rewards is only set in Start, so the
 * count callback needs Start to have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BatchRewardIcon : TableViewCell
{
    public static Vector2 CellSize = new Vector2(377, 60);
    public UIText ResName;
    public UIText ResCount;
    public UIImage ResIcon;
    public void SetModel(RewardModel reward)
    {
        this.ResName.text = reward.GetBatchName();
        // Prefixes the amount with "x", so num 5 displays as "x5".
        this.ResCount.text = "x" + reward.num.ToString();
        this.ResIcon.spriteInfo = reward.GetBatchIcon();
    }
}
public class BatchRewardListView : ViewController, ITableViewDataSource
{
    public TableViewController Grid;
    public RectTransform AniGo;
    public RectTransform RectPar;
    public RectTransform ScrollRect;
    public GameObject WarningGo;
    List<RewardModel> rewards;
    /// <summary>
    /// Fixed panel height that is added on top of the row area.
    /// </summary>
    float OriginHeight = 210;
    /// <summary>
    /// Base height of the row area before the rows are added.
    /// </summary>
    float OriginBGHeight = 20;
    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }
    public int OnCellCountGet(TableViewController table)
    {
        return rewards.Count;
    }
    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return BatchRewardIcon.CellSize;
    }
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as BatchRewardIcon).SetModel(rewards[cell.Index]);
    }
    void Start()
    {
        rewards = RewardModel.GetBatchRewardList();
        // With 3 rewards the row area is 20 + 3 * 60 = 200, and the panel becomes 200 + 210 = 410.
        float barHeight = OriginBGHeight + rewards.Count * BatchRewardIcon.CellSize.y;
        float totalHeight = barHeight + OriginHeight;
        // sizeDelta is a struct, so it is copied, its y is changed, and it is written back.
        Vector2 preValue = 	RectPar.sizeDelta;
        preValue.y = totalHeight;
        RectPar.sizeDelta = preValue;
        Vector2 preValue2 = ScrollRect.sizeDelta;
        preValue2.y = barHeight;
        ScrollRect.sizeDelta = preValue2;
        RewardModel.ResetData();
    }
}
