/*
 * Lists the lotteries in LotteryModel.LotteryList in a table of fixed 520 by 150 cells, each
 * showing its config's cell sprite and name. CheckNetwork turns the table off while
 * LotteryRequest.List runs, then turns it on and reloads it in the callback. Start and RefreshUI
 * both show the helper role's Live2D.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LotterySelectView : ViewController, ITableViewDataSource
{
    public AVG.Live2DRole Live2DRole;
    public UIText FriendlyText;
    public TableViewController Table;

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }
    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }
    public override string ViewNameStr { get { return "#$2be558$#"; } }

    public override void CheckNetwork()
    {
        Table.enabled = false;
        LotteryRequest.List(delegate()
        {
            Table.enabled = true;
            Table.Reload();
        });
    }

    public override void RefreshUI()
    {
        base.RefreshUI();

        SetLive2D(true);
    }

    void Start()
    {
        SetLive2D(true);
    }

    #region UITableView
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(520, 150);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return LotteryModel.LotteryList.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        // Cells must be LotterySelectCell; cell.Index points into LotteryList.
        var entry = cell as LotterySelectCell;
        entry.Bg.spriteInfo = LotteryModel.LotteryList[cell.Index].Config.GetCellIcon();
        entry.Name.text = LotteryModel.LotteryList[cell.Index].name;
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
    #endregion

    #region Logic
    /// <summary>
    /// Shows the Live2DRole object only while this view's own GameObject is active, and puts the
    /// skin and star of the role at PlayerModel.helper_id on the shared background at -275. Passing
    /// false only hides it.
    /// </summary>
    public void SetLive2D(bool show)
    {
        if (show)
        {
            Live2DRole.gameObject.SetActiveEx(this.gameObject.activeSelf);

            var model = UserModel<RoleModel, RoleConfig>.Get(PlayerModel.helper_id);
            Navigation.Bg.SetLive2d(model.skin, model.star, -275f);
        }
        else
        {
            Live2DRole.gameObject.SetActiveEx(false);
        }
    }
    #endregion

    #region UIEvent
    public void OnGoHomeClick()
    {
        Navigation.SwitchView<HomeView>();
    }

    public void SetGacha(object o)
    {
    }

    void SetRoleNum(object o)
    {
    }

    #endregion
}
