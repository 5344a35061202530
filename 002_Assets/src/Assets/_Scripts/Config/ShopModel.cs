/*
 * Tracks shop goods. Init makes one StoreModel per StoreConfig, keyed by goods_id, with max stock
 * taken from the config, and server JSON then fills in the bought count for each goods_id.
 * GetCurrentList filters the models through CanAdd, which reads static state set by SetRecord and
 * SetCurrentTag, so those should be called before listing. Both entry points run Init on first
 * use. The last tag, type and tag value are kept separately so callers can read them back later.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Collections.Concurrent;

public class StoreDataModel : BaseDataModel
{
}

public class StoreModel : UserModel<StoreModel, StoreConfig>
{
    public int cur;     //当前库存
    public int max = -1;    //最大库存 -1 无限
    public int disc;    //折扣

    //返回剩余可购买数量
    public int Rest
    {
        get
        {
            // A max below 1, including the default -1, means unlimited and returns -1. Otherwise,
            // for example, max 5 with cur 7 gives 0 rather than -2.
            if (max < 1) return -1;
            return System.Math.Max(0, max - cur);
        }
    }

    //返回可购买类型
    public string RestTip
    {
        get
        {
            int rest = Rest;
            if (rest < 0) return string.Empty;
            // rest is negative only for unlimited stock, which gets no tip. Refresh types 0 to 3
            // each pick a text, and type 0 shows only the remaining count. Any other type yields
            // an empty string.
            switch (Config.stock_refresh_type)
            {
                case 0:
                    return TextConfig.Tr(11000002, rest);
                case 1:
                    return TextConfig.Tr(11000003, max, rest);
                case 2:
                    return TextConfig.Tr(11000004, max, rest);
                case 3:
                    return TextConfig.Tr(11000005, max, rest);
            }
            return string.Empty;
        }
    }
    //是否可购买
    public bool CanBuy
    {
        get
        {
            if (max > 0 && max <= cur) return false;
            //英雄卡池，自定义计算
            if (Config.cate_id == 3 && UserModel<RoleModel, RoleConfig>.Get(Config.Reward.Unit.id.ToString()) == null) return false;
            return true;
        }
    }
    public override void updateSimple(JsonData json)
    {
        config_id = json["goods_id"].ToInt();
        base.updateSimple(json);
    }
    public override void updateExtra(JsonData json)
    {
        cur = json["num"].ToInt();
        base.updateExtra(json);
    }

    static bool iInit = false;
    public static void Init()
    {
        iInit = true;
        Dictionary<int, StoreConfig>.ValueCollection vs = ConfigModel<StoreConfig>.Datas.Values;
        foreach (StoreConfig config in vs)
        {
            StoreModel model = new StoreModel();
            model.id = config.goods_id + "";
            model.config_id = config.goods_id;
            model.Config = config;
            model.max = config.stock;
            Datas[model.id] = model;
        }
    }

    public static void UpdateBuyTimes(JsonData jd)
    {
        // Makes sure every config entry has a model before the JSON updates are matched to them by
        // goods_id.
        if (!iInit) Init();
        UpdateFromJsonList(jd, "goods_id");
    }

    public static List<StoreModel> GetCurrentList()
    {
        if (!iInit) Init();
        return ListWith(CanAdd);
    }

    static List<int> TypeRecored = new List<int>(new int[3] { 0, 0, 0 });
    static int Tagid = 0;
    static int currentType = 0;

    public static bool CanAdd(StoreModel model)
    {
        if (model == null)
        {
            return false;
        }

        if(model.Config == null)
        {
            return false;
        }

        // cate_id counts from one, while currentType is the ShopType value counted from zero.
        // parent_cate_id is compared with Tagid as is when it is above 10, else with Tagid + 1, so
        // tag 0 matches parent 1 and tag 12 matches parent 12.
        if (model.Config.cate_id != currentType + 1)
        {
            return false;
        }

        if(model.Config.parent_cate_id != (Tagid > 10 ? Tagid : Tagid + 1))
        {
            return false;
        }

        // Sold-out goods stay in the list unless their refresh type is 0.
        if(!model.CanBuy && model.Config.stock_refresh_type == 0)
        {
            return false;
        }

        return true;
    }

    public static int GetRecord(ShopTag tag)
    {
        return TypeRecored[(int)tag];       
    }

    public static void SetRecord(ShopTag tag, ShopType type)
    {
        currentType = (int)type;
        TypeRecored[(int)tag] = currentType;
    }

    public string Info {
        get {
            return string.Empty;
        }
    }

    static ShopTag shopTag;
    static ShopType shopType;
    static int shopTagValue;

    public static void SetCurrentTag(int tagid)
    {
        Tagid = tagid;
    }

    public static int GetCurrentTag()
    {
        return Tagid;
    }

    public static void SetLastTagAndType(ShopTag tag, ShopType type, int tagValue = -1)
    {
        shopTag = tag;
        shopType = type;
        shopTagValue = tagValue;
    }
    public static void GetLastTagAndType(out ShopTag tag,out ShopType type, out int tagValue)
    {
        tag = shopTag;
        type = shopType;
        tagValue = shopTagValue;
    }
}
