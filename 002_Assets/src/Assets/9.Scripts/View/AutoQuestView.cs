/*
 * Dialog for choosing one of four time options for automatic questing on the explore stored in
 * QuestRequest.explore_id. RefreshUI reloads the explore model and reward lookup, reloads the
 * reward grid through the ITableViewDataSource callbacks, fills the time labels and restyles the
 * buttons. ChooseTime stores the index and refreshes. Confirm writes that index to QuestRequest
 * and calls SetAutoQuest.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务挂机界面
/// </summary>
public class AutoQuestView : ViewController, ITableViewDataSource
{
    public GridListController Grid;

    public VELDEBEXText DesText;
    public VELDEBEXText[] TimeTexts;
    public SwitchButton[] TimeBts;

    /// <summary>
    /// Reloaded by ResetData on every refresh, and RefreshUI reads its Config.description.
    /// </summary>
    public MapExploreModel _model;

    public Transform AniTrans;

    /// <summary>
    /// 当前奖励
    /// </summary>
    private List<CRUnit> _rewards;

    /// <summary>
    /// 奖励集合容器
    /// </summary>
    private Dictionary<int, List<CRUnit>> RewardList = new Dictionary<int, List<CRUnit>>();

    /// <summary>
    /// 当前选择的奖励类型
    /// 1:正常;2:加速;3:双倍;4:双倍加速
    /// </summary>
    private int _chooseIndex;

    /// <summary>
    /// 自动任务时间集合
    /// </summary>
    private List<int> _autoTimes;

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
        // Because RewardList is cleared just before the TryGetValue, _rewards ends up null, and
        // OnCellCountGet then reports 0 cells.
        ResetData();

        Grid.Reload();

        for (int i = 0, imax = TimeTexts.Length; i < imax; i++)
        {
            var time = 0;
            // Each label is given the GameTimeTool text for a time of 0.
            TimeTexts[i].text = GameTimeTool.GetTimeText(time);
        }
        //根据选择按钮切换选择状态
        CheckSelectState();

        DesText.text = _model.Config.description;
    }

    private void ResetData()
    {
        _model = MapExploreModel.Get(QuestRequest.explore_id);
        RewardList.Clear();
        RewardList.TryGetValue(_chooseIndex, out _rewards);
    }


    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        Utils.Log("点击了第" + cell.Index);
    }

    /// <summary>
    /// Returns 0 while _rewards is null, so OnCellUpdate is not asked to index it.
    /// </summary>
    public int OnCellCountGet(TableViewController table)
    {
        if (_rewards == null)
        {
            return 0;
        }
        return _rewards.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every cell has a fixed size of 115 by 108.
        return new Vector2(115, 108);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as ItemIcon).SetReward(_rewards[cell.Index]);
    }

    #region 自动任务操作

    /// <summary>
    /// 设置时间选中状态
    /// </summary>
    private void CheckSelectState()
    {
        //判断是否是当前选中的时间选项
        for (int i = 0; i < 4; i++)
        {
            // The loop runs over exactly four buttons, so TimeBts needs at least four entries. The
            // chosen button gets OnNormalClick and the others get OnSelectedClick.
            if (i == _chooseIndex)
            {
                TimeBts[i].OnNormalClick();
            }
            else
            {
                TimeBts[i].OnSelectedClick();
            }
        }
    }

    public void ChooseTime(int index)
    {
        _chooseIndex = index;
        RefreshUI();
    }

    /// <summary>
    /// ChooseTime1 to ChooseTime4 set _chooseIndex to 0 to 3 respectively.
    /// </summary>
    public void ChooseTime1()
    {
        ChooseTime(0);
    }

    public void ChooseTime2()
    {
        ChooseTime(1);
    }

    public void ChooseTime3()
    {
        ChooseTime(2);
    }

    public void ChooseTime4()
    {
        ChooseTime(3);
    }

    public void Confirm()
    {
        // The selected index is sent to the server as QuestRequest.time_index.
        QuestRequest.time_index = _chooseIndex;
        QuestRequest.SetAutoQuest();
    }

    public void __Quest_AutoQuest()
    {
		ViewController.Navigation.CloseView(2);
    }


    #endregion

    #region 按钮动画

    public void OnViewOpenBegan()
    {
        // Scales up to 1.1 in 0.1 seconds, then back to 1 in 0.08 seconds once that finishes.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() => { AniTrans.DOScale(Vector3.one, 0.08f); });
    }

    public void OnViewOpenEnded()
    {
    }

    public void OnViewCloseBegan()
    {
    }

    public void OnViewCloseEnded()
    {
    }

    #endregion
}
