/*
 * Shows a grid of reward icons for a single claim. Start takes the list from RewardModel and then
 * resets RewardModel right away, so the view keeps its own copy while later reward flows start
 * empty. Tapping an icon opens that reward's asset info.
 */
using System.Collections.Generic;
using UnityEngine;
public class SingleRewardListView : ViewController, ITableViewDataSource
{
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public TableViewController Grid;
    public RectTransform AniTrans;
    public UIText Title;
    List<RewardModel> _models;
    /// <summary>
    /// The list must be read before ResetData, or the view would get the already-cleared state.
    /// </summary>
    void Start()
    {
        _models = RewardModel.GetSingleRewardList();
        RewardModel.ResetData();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(128, 128);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _models.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as ResourceIcon).SetReward(_models[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        CommonInfoViewHelper.OpenAssetInfoView(_models[cell.Index]);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {

    }

    public void SetTitle(string title)
    {
        Title.text = title;
    }
}
