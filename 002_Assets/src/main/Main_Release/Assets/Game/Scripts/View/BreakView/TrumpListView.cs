/*
 * Lists the player's cards in a grid and serves as its data source: RefreshUI rebuilds and sorts
 * _models, reloads the grid and updates the sort label and the owned/max count. The static
 * TrumpModel.TrumpFor picks what a tap does, from filling a team or element slot to opening card
 * info, and OnDestroy resets it to None. Sort order is chosen in SortView, which reports back to
 * SortConfirm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 卡牌列表：浏览、为队伍/助战选择卡牌（TrumpModel.TrumpFor），其余页签由 TagHeader 切换
/// </summary>
public class TrumpListView : ViewController, ITableViewDataSource
{
    public TabHeader TagHeader;
    public GridListController GridListView;
    public UIText SortText;
    public UIText LimitCount;

    private TrumpSortType _sortType = TrumpSortType.Evo;
    /// <summary>
    /// Direction for TrumpModel.SortWith: -1 at start, then 1 or -1 from SortConfirm; where a down
    /// flag is needed, any value of 0 or less reads as down = 1.
    /// </summary>
    private int _increase = -1;
    private List<TrumpModel> _models = new List<TrumpModel>();

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }

    public override string ViewNameStr
    {
        get { return TextConfig.Tr(10000048); }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        UpdateList();
        GridListView.Reload();
        SortText.text = SortstringConfig.GetString(SortType.Trump, (int)_sortType) + SortstringConfig.GetString(SortType.UpDown, _increase <= 0 ? 1 : 0);
        LimitCount.text = UserModel<TrumpModel, TrumpConfig>.Count() + "/" + PlayerModel.trump_max;
    }

    /// <summary>
    /// 重新取得并排序列表；选择替换时被替换的卡牌排在第一个
    /// </summary>
    public List<TrumpModel> UpdateList()
    {
        TrumpModel replacing = null;
        switch (TrumpModel.TrumpFor)
        {
            case TrumpChooseFrom.Team:
                replacing = TeamModel.GetReplaceTrump();
                break;
            case TrumpChooseFrom.PlayerElementTrump:
                replacing = PlayerModel.GetReaplacingTrump();
                break;
        }
        if (TrumpModel.TrumpFor == TrumpChooseFrom.PlayerElementTrump)
        {
            int element = PlayerModel.GetTrumpElement();
            // For an element slot only owned cards of the player's current element are listed;
            // other modes copy the full list so sorting works on this view's own list.
            _models = UserModel<TrumpModel, TrumpConfig>.ListWith(m => m.Config.element == element);
        }
        else
        {
            _models = new List<TrumpModel>(UserModel<TrumpModel, TrumpConfig>.List());
        }
        TrumpModel.SortWith(_sortType, _increase, _models);
        // The card being replaced is moved to index 0: Remove keeps it from appearing twice, and
        // if the filter left it out, Insert still adds it.
        if (replacing != null)
        {
            _models.Remove(replacing);
            _models.Insert(0, replacing);
        }
        return _models;
    }

    public void Sort()
    {
        int down = _increase <= 0 ? 1 : 0;
        Navigation.OpenViewAsync<SortView>(false, ret =>
        {
            (ret as SortView).SetViewInfo(SortType.Trump, (int)_sortType, down, new UnityAction<int, int>(SortConfirm), SortType.UpDown);
        });
    }

    public void SortConfirm(int sortType, int down)
    {
        _sortType = (TrumpSortType)sortType;
        // The reverse of the mapping in Sort: down 1 gives _increase -1, down 0 gives 1.
        _increase = down <= 0 ? 1 : -1;
        RefreshUI();
    }

    public void OnTabChange(int index, GameObject go)
    {
        // Only index 0 redraws this list; other tab indexes do nothing here.
        if (index == 0)
        {
            RefreshUI();
        }
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _models.Count;
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return TrumpIconNew.CellSize;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as TrumpIconNew).SetModel(_models[cell.Index], _sortType, TrumpModel.TrumpFor);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        TrumpModel model = _models[cell.Index];
        switch (TrumpModel.TrumpFor)
        {
            case TrumpChooseFrom.Team:
                // Tapping the card that is already being replaced passes null instead of the card;
                // the list closes either way.
                TeamModel.SetTeamTrump(TeamModel.IsReplacingTrump(model) ? null : model);
                OnCloseClick();
                break;
            case TrumpChooseFrom.PlayerElementTrump:
                // Tapping the card already being replaced skips the swap but still closes the
                // list.
                if (!PlayerModel.IsReplacingTrump(model))
                {
                    PlayerModel.ReplaceElementTrump(model);
                }
                OnCloseClick();
                break;
            case TrumpChooseFrom.PlayerMainElementTrump:
                PlayerModel.SetMainElementTrump(model);
                OnCloseClick();
                break;
            // In browse mode a tap opens card info, as a long press does in every mode.
            default:
                OpenInfo(model);
                break;
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        OpenInfo(_models[cell.Index]);
    }

    void OpenInfo(TrumpModel model)
    {
        Navigation.OpenViewAsync<TrumpInfoView>(true, ret =>
        {
            (ret as TrumpInfoView).SetModel(model.id, _models);
        });
    }

    private void __Trump_Sell()
    {
        RefreshUI();
    }

    protected override void OnDestroy()
    {
        // Clearing the static mode here makes the next opening browse only, unless its opener sets
        // TrumpFor again.
        TrumpModel.TrumpFor = TrumpChooseFrom.None;
        base.OnDestroy();
    }
}
