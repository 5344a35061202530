/*
 * Shows the shop's entry screen, where each currency button opens StoreView and calls its
 * OnTagChange with a ShopTag, so that view builds its tabs for that currency. RefreshUI reloads
 * the activity-store list from OperateActivityData into actStoreModels. That list drives the lock
 * overlay, the guard in OnActivityClick and every table data-source callback, so RefreshUI or
 * ResetData must run before any of them. OnActivityClick and Back swap the button panel for the
 * activity table and back again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dateable_ExtendMethod;
using System.Linq;
using UnityEngine.UI;

public class StoreMainView : ViewController, ITableViewDataSource
{
    public GameObject actStoreLock;
    public GameObject buttons;
    public GameObject backBtn;
    public TableViewController Table;
    /// <summary>
    /// Null until ResetData runs; Count, the cell callbacks and OnActivityClick all read it without
    /// a null check.
    /// </summary>
    private List<OperateActivityMainModel> actStoreModels;

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.NeedCommonView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.TopLeft;
        }
    }

    public override string ViewNameStr
    {
        get
        {
            return "SHOP".ToChinese();
        }
    }

    private void Start()
    {
        StoreRequest.GetRecord(null);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        ResetData();
        // The lock overlay is shown exactly when there are no activity stores, matching the guard
        // in OnActivityClick.
        actStoreLock.SetActiveEx(actStoreModels.Count <= 0);
        ViewController.Navigation.Bg.SetLive2d(ConfigModel<EnemyInfoConfig>.Get(20000, true), -275f, false, "BG", 1);
    }

    /// <summary>
    /// Replaces the cached list with a fresh one from the data model and also returns it, so
    /// callers can use the result directly.
    /// </summary>
    public List<OperateActivityMainModel> ResetData()
    {
        OperateActivityData model = ModelMgr.GetInstance().GetModel<OperateActivityData>();
        actStoreModels = model.GetActivityStores();
        return actStoreModels;
    }

    public void OnGoldClick()
    {
        Navigation.OpenViewAsync<StoreView>(true, (ret) =>
        {
            (ret as StoreView).OnTagChange(ShopTag.gold);
        }
        );
    }

    public void OnFaithClick()
    {
        Navigation.OpenViewAsync<StoreView>(true, (ret) => {
            (ret as StoreView).OnTagChange(ShopTag.faith);
        }
        );
    }

    public void OnFriendClick()
    {
        Navigation.OpenViewAsync<StoreView>(true, (ret) => {

            (ret as StoreView).OnTagChange(ShopTag.friend);
        }
        );
    }

    public void OnRoleCoinClick()
    {
        Navigation.OpenViewAsync<StoreView>(true, (ret) => {

            (ret as StoreView).OnTagChange(ShopTag.rolecoin);
        }
        );
    }

    public void OnActivityClick()
    {
        // With no activity stores, a text notice is shown and the button panel stays visible.
        if (actStoreModels.Count <= 0)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200101));
            return;
        }
        buttons.SetActiveEx(false);
        Table.SetActiveEx(true);
        backBtn.SetActiveEx(true);
        // Reload runs after the table is activated, so the cell-count and cell-update callbacks
        // below read the list ResetData just cached.
        Table.Reload();
    }

    /// <summary>
    /// Undoes OnActivityClick's toggles so the currency buttons are visible again.
    /// </summary>
    public void Back()
    {
        buttons.SetActiveEx(true);
        Table.SetActiveEx(false);
        backBtn.SetActiveEx(false);
    }

    public void OnChangeClick()
    {
        StoreRequest.GetBusiness(false);
    }

    public void __business_BusinessObject()
    {
        Navigation.OpenViewAsync<BusinessView>(true, null);
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return StoreMainCell.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return actStoreModels.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var item = cell as StoreMainCell;
        // cell.Index indexes actStoreModels directly, so it must stay below OnCellCountGet's
        // count.
        item.SetModel(actStoreModels[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        OperateActivityMainModel model = actStoreModels[cell.Index];
        // Invalid entries ignore the click. Valid ones pass act_store_id, which StoreView uses as
        // its parent-category filter value instead of the tag's integer.
        if (model.IsValid())
        {
            Navigation.OpenViewAsync<StoreView>(true, (ret) =>
            {
                (ret as StoreView).OnTagChange(ShopTag.activities, model.act_store_id);
            }
            );
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
