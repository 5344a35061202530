/*
 * Dialog listing the rewards for one multi-boss instance. SetModel takes the first-time and
 * completion reward lists from the model, picks a tip variant from the boss state and the player's
 * damage, and sorts both lists by id. The table shows first rewards first and completion rewards
 * after them, and a click or long touch opens the asset info. OnRewardClick sends the reward
 * request. __Boss_Reward closes the view, shows the rewards or a warning, then calls
 * MultyBossFight.
 */
using UnityEngine;

public class MultyBossRewardView : ViewController, ITableViewDataSource
{
    public UIText SourceName;
    public DBText BossNameLevel;
    public DBSelectText Tips;

    MultyBossModel _model;
    Reward _rewards = new Reward();
    Reward _firstRewards = new Reward();
    
    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    void Start()
    {

    }

    public void SetModel(MultyBossModel model)
    {
        _model = model;
        _rewards = model.overReward;
        _firstRewards = model.firstReward;
        // A living boss gives tip 2 with only blood. A dead boss that is not last gives 1 when
        // blood is below BossDamage, else 0; a dead last boss gives 4 or 3 the same way. Example:
        // dead, not last, blood 500, BossDamage 1000 gives 1.
        if (_model.leftBlood <= 0)
        {
            if (!model.last)
            {
                if (model.blood < model.BossDamage)
                    Tips.SetValues(1, model.blood, model.BossDamage);
                else
                    Tips.SetValues(0, model.blood, model.BossDamage);
            }
            else
            {
                if (model.blood < model.BossDamage)
                    Tips.SetValues(4, model.blood, model.BossDamage);
                else
                    Tips.SetValues(3, model.blood, model.BossDamage);
            }
        }
        else
        {
            Tips.SetValues(2, _model.blood);
        }

        // Both lists are ordered by ascending id before the table reads them.
        _rewards.Sort((u1, u2) => { return u1.id.CompareTo(u2.id); });
        _firstRewards.Sort((u1, u2) => { return u1.id.CompareTo(u2.id); });

        SourceName.text = model.source.nickname;
        BossNameLevel.SetValues(model.BossName, model.BossLevel);
    }

    #region ITableViewDataSource implementation

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return ResourceIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        // The row count is both lists combined, for example 2 first rewards plus 3 completion
        // rewards gives 5 rows.
        return _rewards.Count + _firstRewards.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var icon = cell as ResourceIcon;
        // Indexes below the first-reward count read _firstRewards; the rest shift down by that
        // count, so with 2 first rewards index 3 reads _rewards[1]. The third SetCrUnit argument
        // is true only for first rewards.
        if (cell.Index < _firstRewards.Count)
        {
            var unit = _firstRewards[cell.Index];
            icon.SetCrUnit(unit, true, true);
        }
        else
        {
            var unit = _rewards[cell.Index - _firstRewards.Count];
            icon.SetCrUnit(unit, true, false);
        }

    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        CRUnit unit;
        // Uses the same index split as OnCellUpdate, so the clicked cell opens info for the unit
        // it displays.
        if (cell.Index < _firstRewards.Count)
            unit = _firstRewards[cell.Index];
        else
            unit = _rewards[cell.Index - _firstRewards.Count];

        CommonInfoViewHelper.OpenAssetInfoView(unit);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        CRUnit unit;
        if (cell.Index < _firstRewards.Count)
            unit = _firstRewards[cell.Index];
        else
            unit = _rewards[cell.Index - _firstRewards.Count];

        CommonInfoViewHelper.OpenAssetInfoView(unit);
    }
    
    public void OnRewardClick()
    {
        MultyBossRequest.MultyBossReward(_model);
    }

    public void __Boss_Reward()
    {
        OnCloseClick();

        if (RewardModel.NeedShow)
        {
            ViewSequence.I.AddView<BatchRewardListView>(ViewHideType.None);
        }
        else if (!string.IsNullOrEmpty(RewardModel.NeedWarning))
        {
            TextChangedView.AddChangedAndShow(RewardModel.NeedWarning);
            // Cleared after showing, so the same warning is not shown again.
            RewardModel.NeedWarning = null;
        }

        MultyBossRequest.MultyBossFight(null);
    }

    #endregion
}
