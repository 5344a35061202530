/*
 * A dialog listing the items from MysteryShopData. RefreshUI copies ItemList into mItems and
 * reloads the list. Update redraws the countdown each frame while the shop is open. Clicking an
 * item with stock left opens BuyConfirmView for it. The buy and close handlers refresh or close
 * the view.
 */
using System.Collections.Generic;
using UnityEngine;

// 神秘商店：限时出售的商品列表，点击商品打开购买确认
public class MysteryShopView : ViewController, ITableViewDataSource
{
    public VListController ListController;
    public UIText RestTime;

    private MysteryShopData mData;
    private List<ShopItemModel> mItems = new List<ShopItemModel>();

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    protected override void Awake()
    {
        base.Awake();
        // The data model is fetched once and reused by every refresh.
        mData = ModelMgr.GetInstance().GetModel<MysteryShopData>();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        mItems.Clear();
        // The table reads this copy, so changes to ItemList show only after the next RefreshUI.
        mItems.AddRange(mData.ItemList);
        RestTime.text = GameTimeTool.GetRestTime(mData.ShutdownTime);
        ListController.Reload();
    }

    void Update()
    {
        // Once the shop is closed, the text keeps its last value.
        if (mData.IsOpen)
        {
            RestTime.text = GameTimeTool.GetRestTime(mData.ShutdownTime);
        }
    }

    void __mystery_Buy()
    {
        RefreshUI();
    }

    void __mystery_Close()
    {
        OnCloseClick();
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        ShopItemModel item = mItems[cell.Index];
        // Sold-out items ignore the click, for example num 3 with buyNum 3.
        if (item.num <= item.buyNum)
        {
            return;
        }
        // The clicked item is captured and passed to the confirm view once it has opened.
        Navigation.OpenViewAsync<BuyConfirmView>(false, (ret) =>
        {
            (ret as BuyConfirmView).SetMysteryItem(item);
        });
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mItems.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MysteryShopItem.CellSize;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MysteryShopItem).SetModel(mItems[cell.Index]);
    }
}
