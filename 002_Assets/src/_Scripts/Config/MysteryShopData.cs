/*
 * Keeps the mystery shop's state from server JSON: the goods list, whether it is open and until
 * when, whether the trader should show, and a one-time notice that the entry is available. Opening
 * and closing also start and stop the shared MysteryShopTime countdown. Each ShopItemModel
 * resolves its store config from goods_id, so the id has to be set before it parses.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MysteryShopData : BaseDataModel
{
    #region property
    private readonly List<ShopItemModel> _itemList = new List<ShopItemModel>();

    public int ShutdownTime { get; private set; }

    public bool IsOpen { get; private set; }
    
    public bool ShowTrader { get; private set; }

    public List<ShopItemModel> ItemList
    {
        get { return _itemList; }
    }
    #endregion

    #region public method
    /// <summary>
    /// Keys under "items" are goods ids; the list is rebuilt on every call.
    /// </summary>
    public void ParseData(JsonData json)
    {
        ShutdownTime = json["shutdownTime"].ToInt();
        var items = json["items"];
        ICollection<string> keys = items.Keys;
        _itemList.Clear();
        foreach (string key in keys)
        {
            ShopItemModel item = new ShopItemModel();
            item.goods_id = int.Parse(key);
            item.ParseData(items[key]);
            _itemList.Add(item);
        }
    }

    /// <summary>
    /// A time of zero or less is ignored and leaves IsOpen and ShowTrader unchanged; a positive one
    /// restarts the countdown.
    /// </summary>
    public void UpdateOpen(JsonData json, bool showTrader = false)
    {
        int time = json.ToInt();
        if (time > 0)
        {
            ShutdownTime = time;
            IsOpen = true;
            ShowTrader = showTrader;
            MysteryShopTime.Instance.Init();
        }
    }

    public void Disable()
    {
        IsOpen = false;
        MysteryShopTime.Instance.Stop();
    }

    public void ShowTraderFinished()
    {
        ShowTrader = false;
    }

    /// <summary>
    /// True when any item has been bought fewer times than its stock.
    /// </summary>
    public bool HaveCanBuyItem()
    {
        foreach (var shopItem in _itemList)
        {
            if (shopItem.num > shopItem.buyNum)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 是否提示入口已开启
    /// </summary>
    public bool ShowSystemEnableTip()
    {
        // Shows the notice at most once per user: the stored flag is set the first time the entry
        // condition passes.
        int tip = LocalData.GetInt(LocalDataType.MysteryShopSystemEnabled, PlayerModel.user_id, 0);
        if (tip == 0 && ConfigModel<GameConfigConfig>.User.MysteryShopOpen.CanEnter())
        {
            LocalData.SetInt(LocalDataType.MysteryShopSystemEnabled, PlayerModel.user_id, 1);
            return true;
        }
        return false;
    }
    #endregion
}

public class ShopItemModel
{
    public int goods_id;
    public int num;
    public Reward reward;
    public Cost cost;
    public int buyNum;
    public MysteryStoreConfig config;

    public void ParseData(JsonData json)
    {
        num = json["num"].ToInt();
        this.buyNum = json["buyNum"].ToInt();
        config = ConfigModel<MysteryStoreConfig>.Get(goods_id);
        // Reward and cost are re-serialized and mapped so LitJson fills the typed objects.
        reward = JsonMapper.ToObject<Reward>(json["reward"].ToJson(false));
        cost = JsonMapper.ToObject<Cost>(json["cost"].ToJson(false));
    }
}
