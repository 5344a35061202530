/*
 * Sends store, FaithToAp, purchase-record and business requests, and writes each reply back into
 * the client models. A purchase raises the local bought count, then passes the reply to
 * ApplyChanged. ApplyChanged loads rewards, applies the changed block through UpdateChanged, and
 * queues a reward list view when RewardModel asks for one. Business listings come from either a
 * refresh or a plain fetch. Both end in UpdateBusiness, which rebuilds the BusinessModel table
 * from scratch, and BusinessExchanged later sets an entry's flag to 1.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 商店
/// </summary>
public class StoreRequest : Request
{
    public static void StoreBuy(string goods_id, int num)
    {
        PostData pd = new PostData();
        pd.Add("goods_id", goods_id);
        pd.Add("num", num.ToString());

        Post("Store/BuyGoods", pd, (o) =>
        {
            // The count for this goods_id grows by num only once the server accepts the purchase,
            // e.g. cur 2 with num 3 becomes 5.
            UserModel<StoreModel, StoreConfig>.Get(goods_id).cur += num;
            ApplyChanged(o);
        });
    }

    /// <summary>
    /// 应答 changed 中的玩家数值和道具写回模型, 奖励交给 RewardModel 并显示
    /// </summary>
    public static void ApplyChanged(JsonData data)
    {
        // RewardModel reads the reply first, and NeedShow is checked only after both loads have
        // run.
        RewardModel.LoadResponseData(data);
        UpdateChanged(data);
        if (RewardModel.NeedShow)
        {
            ViewSequence.I.AddView<BatchRewardListView>(ViewHideType.None);
        }
    }

    /// <summary>
    /// 应答 changed 中的玩家数值和道具写回模型 (商店、邮件领取)
    /// </summary>
    public static void UpdateChanged(JsonData data)
    {
        // A null or non-object reply gives null here, so neither PlayerModel nor the item models
        // are touched.
        JsonData changed = data == null || !data.IsObject ? null : data["changed"];
        if (changed != null && changed.IsObject)
        {
            PlayerModel.UpdateCommonValues(changed["user_base"]);
            UserModel<ItemModel, ItemConfig>.UpdateFromJsonList(changed["user_item"], "item_id");
        }
    }

    public static void BuySuccess(JsonData data)
    {
    }

    public static void FaithToAp(int type)
    {
        PostData pd = new PostData();
        pd["type"] = type.ToString();
        Post("User/FaithToAp", pd, (json) =>
        {
            // Only type 3 counts toward ApBuyTimes; other types change nothing locally.
            if (type == 3)
            {
                PlayerModel.ApBuyTimes++;
            }
        });
    }

    public static void GetRecord(Callback callback = null)
    {
        Post("Store/GoodsRecord", null, (ret) =>
        {
            StoreModel.UpdateBuyTimes(ret);
            if (callback != null)
            {
                callback();
            }
        });
    }

    public static void GetBusiness(bool refresh)
    {
        if (refresh)
        {
            // The refresh reply nests the listing under business, while the plain fetch hands its
            // whole reply to UpdateBusiness.
            Request.Post("business/FlushObject", null, json =>
            {
                UpdateBusiness(json["business"]);
            });
        }
        else
        {
            Request.Post("business/BusinessObject", null, UpdateBusiness);
        }
    }

    static void UpdateBusiness(JsonData json)
    {
        ModelMgr.GetInstance().GetModel<BusinessDataModel>().next_fresh_date = json["next_fresh_date"].ToInt();
        // fresh_cost is optional; when it is absent the previously stored cost stays.
        if (json["fresh_cost"] != null)
        {
            ModelMgr.GetInstance().GetModel<BusinessDataModel>().fresh_cost = JsonMapper.ToObject<Cost>(json["fresh_cost"].ToJson());
        }

        // The table is emptied before parsing, so a reply whose objects is an array leaves it
        // empty.
        UserModel<BusinessModel, StoreConfig>.Datas.Clear();
        JsonData objectsJd = json["objects"];
        if (!objectsJd.IsArray)
        {
            // Each key of the objects map becomes the entry id, and its cost, reward and flag are
            // copied into a new BusinessModel.
            foreach (KeyValuePair<string, JsonData> data in objectsJd.ToObject())
            {
                BusinessModel model = new BusinessModel();
                model.cost = JsonMapper.ToObject<Cost>(data.Value["cost"].ToJson());
                model.reward = JsonMapper.ToObject<Reward>(data.Value["reward"].ToJson());
                model.flag = data.Value["flag"].ToInt();
                model.id = data.Key;
                UserModel<BusinessModel, StoreConfig>.Datas[data.Key] = model;
            }
        }
    }

    public static void BusinessExchanged(string item_id)
    {
        PostData pd = new PostData();
        pd["item_id"] = item_id;
        Post("business/ExchangeObject", pd, (json) =>
        {
            UserModel<BusinessModel, StoreConfig>.Datas[item_id].flag = 1;
        });
    }

}
