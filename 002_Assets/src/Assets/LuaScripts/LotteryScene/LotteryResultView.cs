/*
 * Shows the outcome of a draw from the data held in LotteryRequest. A single result appears in one
 * large icon, and several results appear in a grid fed through the table data source callbacks.
 * RefreshUI picks the Live2D motion from result rarity and enables the repeat button against the
 * action's usage cap. OnReGetClick asks for confirmation and starts another draw, and the draw
 * callbacks reload LotteryScene. Clicks and long touches on icons open the info view of the
 * matching result.
 */
using AVG;
using UnityEngine;
using UnityEngine.UI;

public class LotteryResultView : ViewController, ITableViewDataSource
{
    public TrumpIconNew OneEquip;
    public UIText ResultText;
    public Live2DRole Live2D;
    public GridListController GridList;
    public VELDEBEXButton ReGetBtn;

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }
    public override AidViewType MyAidType { get { return AidViewType.Top; } }
    public override string ViewNameStr { get { return "#$2be558$#"; } }
    void Start()
    {
        // Exactly one result uses OneEquip; zero results or more than one use the grid.
        if (LotteryRequest.LotteryTrumps.Count == 1)
        {
            GridList.gameObject.SetActiveEx(false);
            OneEquip.gameObject.SetActiveEx(true);
            OneEquip.SetLottery(LotteryRequest.LotteryTrumps[0]);
        }
        else
        {
            GridList.gameObject.SetActiveEx(true);
            OneEquip.gameObject.SetActiveEx(false);
        }
        ResultText.text = LotteryRequest.LotteryTips;
        RewardModel.ResetData();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        bool ret = false;
        foreach (var item in LotteryRequest.LotteryTrumps)
        {
            // Any result with rarity above 3 switches the motion to ex_happy; otherwise the motion
            // is ex_normal.
            if (item.config.rarity > 3)
            {
                ret = true;
                break;
            }
        }
        if (ret)
        {
            Live2D.DefMotion = "ex_happy";
        }
        else
        {
            Live2D.DefMotion = "ex_normal";
        }
        RoleModel role = UserModel<RoleModel, RoleConfig>.Get(PlayerModel.helper_id);
        ViewController.Navigation.Bg.SetLive2d(role.skin, role.star, -390, false, "BG", 1);

        var act = LotteryRequest.action_config;
        // Disabled only when the action has a positive cap and its recorded use count has reached
        // that cap, such as cap 5 with 5 uses. A cap of 0 or less never disables the button.
        ReGetBtn.SetEnabled(!(act.max_action_num > 0 && LotteryModel.LotteryUsed.ContainsKey(act.action_id)
            && LotteryModel.LotteryUsed[act.action_id] >= act.max_action_num));
    }

    #region ITableViewDataSource

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every grid cell has the same fixed size.
        return new Vector2(146, 165);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return LotteryRequest.LotteryTrumps.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var icon = cell.GetComponent<TrumpIconNew>();
        icon.SetLottery(LotteryRequest.LotteryTrumps[cell.Index]);
    }

    #endregion
    public void OnGotoMailClick()
    {
        ModelMgr.GetInstance().GetModel<MailDataModel>().Initialization();
        MailRequest.GetMailInLottery();
    }

    public void OnReGetClick()
    {
        var act = GachaActionConfig.GetAction(LotteryRequest.action_id);
        // The branches below handle GetCost results 0, 1 and 2. A result of 0 only shows a
        // message, 1 pays with Cost, and 2 pays with Cost0.
        int type = act.GetCost();
        if (type == 0)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200027));
        }
        else
        {
            // A single pool id maps to the Get1 calls, and more than one pool id maps to the Get10
            // calls.
            if (act.pool_ids.Count == 1)
            {
                if (type == 2)
                    AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost0, LotteryRequest.Get1ByItem);
                else if (type == 1)
                    AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost, LotteryRequest.Get1);
            }
            else
            {
                if (type == 2)
                    AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost0, LotteryRequest.Get10ByItem);
                else if (type == 1)
                    AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost, LotteryRequest.Get10);
            }
        }
    }

    /// <summary>
    /// All four draw handlers do the same work: they set MainToLottery and switch to LotteryScene.
    /// </summary>
    public void __Lottery_GetOne()
    {
        NavigateController.SwitchState = SceneSwitchState.MainToLottery;
        NavigateController.SwitchScene<LotteryScene>(true);
    }
    public void __Lottery_GetOneByItem()
    {
        NavigateController.SwitchState = SceneSwitchState.MainToLottery;
        NavigateController.SwitchScene<LotteryScene>(true);
    }
    public void __Lottery_GetTen()
    {
        NavigateController.SwitchState = SceneSwitchState.MainToLottery;
        NavigateController.SwitchScene<LotteryScene>(true);
    }
    public void __Lottery_GetTenByItem()
    {
        NavigateController.SwitchState = SceneSwitchState.MainToLottery;
        NavigateController.SwitchScene<LotteryScene>(true);
    }
    #region CellClickCallBack

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // cell.Index indexes LotteryTrumps directly, which matches the count given by
        // OnCellCountGet.
        CommonInfoViewHelper.OpenTrumpInfoView(LotteryRequest.LotteryTrumps[cell.Index].config);
    }

    public void OnClickTrumpIconNew(object o)
    {
        var icon = o as TrumpIconNew;
        // Uses the icon's own Index, which must be a valid position in LotteryTrumps.
        CommonInfoViewHelper.OpenTrumpInfoView(LotteryRequest.LotteryTrumps[icon.Index].config);
    }
    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        LotteryRequest.LotteryTrumps[cell.Index].config.OpenInfoView();
    }

    #endregion

    public void __GetMailInLottery()
    {
        ViewController.Navigation.OpenViewAsync<MailListView>();
    }

    public void OnShare()
    {
        var data = new ShareData();
        data.type = ShareShowType.Text_Image;
        data.title = "#$5d11b70b$#";
        data.text = string.Format("#$781133db$#");
        // Shares a screen capture together with the title and text set above.
        ShareSDKHelp.I.ShareByCaptureScreen(data);
    }
}
