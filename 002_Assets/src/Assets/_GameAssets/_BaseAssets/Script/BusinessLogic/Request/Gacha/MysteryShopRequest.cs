/*
 * Sends mystery-shop and recharge-order requests. Shop responses update the shared MysteryShopData
 * fetched from ModelMgr when each response arrives. Product listings go into
 * RechargeCommodityDataModel. Order creation and order status replies are passed unchanged to the
 * caller's callback.
 */
using UnityEngine;
using LitJson;

public class MysteryShopRequest:Request
{
    public static void GetItemList(Callback callback)
    {
        Post("mystery/Shop", null, (JsonData json) =>
        {
            MysteryShopData shopData = ModelMgr.GetInstance().GetModel<MysteryShopData>();
            shopData.ParseData(json);
            if (callback != null) callback();
        }, false);
    }

    public static void BuyItem(ShopItemModel itemModel, int count)
    {
        PostData postData = new PostData();
        // Both values are sent as strings.
        postData["id"] = itemModel.goods_id.ToString();
        postData["count"] = count.ToString();

        Post("mystery/Buy", postData, (JsonData json) =>
        {
            // The bought count is added locally to buyNum; the rest of the changed data goes
            // through StoreRequest.ApplyChanged.
            itemModel.buyNum += count;
            StoreRequest.ApplyChanged(json);
        }, false);
    }

    public static void CloseShop()
    {
        Post("mystery/Close", null, (JsonData json) =>
        {
            MysteryShopData shopData = ModelMgr.GetInstance().GetModel<MysteryShopData>();
            // The shop is disabled only after the server confirms the close.
            shopData.Disable();
        }, false);
    }

    public static void GenerateOrder(string recharge_id,Callback_JsonData callback)
    {
        
        PostData postData = new PostData();
        postData["recharge_id"] = recharge_id;

        Post("Order/GenerateOrder", postData, (JsonData json) =>
        {
            if (callback != null) callback(json);
        }, false);
    }

    public static void GetProducts(Callback callback)
    {
        Post("Order/Product", null, (JsonData json) =>
        {
            ModelMgr.GetInstance().GetModel<RechargeCommodityDataModel>().ParsePage(json);
            if (callback != null) callback();
        }, false);
    }

    public static void GetOrderStatus(string orderid, Callback_JsonData callback)
    {
        
        PostData postData = new PostData();
        postData["order_id"] = orderid;

        Post("Order/OrderStatus", postData, (JsonData json) =>
        {
            if (callback != null) callback(json);
        }, false);
    }
}
