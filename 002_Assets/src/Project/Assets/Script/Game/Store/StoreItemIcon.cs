/*
 * Shows store entries in a table. StoreItemPage loads the current StoreModel list, sorts it and
 * serves it through ITableViewDataSource, and each StoreItemIcon cell fills itself from one model
 * in SetModel. SetRechargeInfo fills the same widgets for a recharge product. A cell's OnBuyItem
 * calls OnCellClick, and the page's OnCellClick opens BuyConfirmView for the model at that cell's
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreItemIcon : TableViewCell
{
    public UIImage Icon;
    public UIImage Element;
    public UIImage Frame;
    public UIImage BonusIcon;
    public UIImage RoleChip;
    public UIText Name;
    public UIText Price;
    // 极品属性
    public UIText ExtraRewardDes;
    // 充值定价
    public UIText RechargePriceText;
    // 充值限制时间
    public UIText LimitDateText;
    public UIImage PriceType;
    public UIText Count;
    public UIImage CountGo;
    public SpriteInfo[] LimitSprite;
    public GameObject Mask;

    protected StoreModel mStoreModel;
    protected GameObject ElementPar;

    /// <summary>
    /// Reused SpriteInfo objects: each fill changes only _spriteName, so their atlases stay
    /// Recharge and store.
    /// </summary>
    protected SpriteInfo mCommoditySpriteInfo = new SpriteInfo() { _atlasName = "Recharge" };
    protected SpriteInfo mLimitSpriteInfo = new SpriteInfo() { _atlasName = "store" };

    /// <summary>
    /// Fills the cell for a recharge product. The coin Price is hidden and a formatted currency
    /// text is shown instead, the limit badge appears only when limit is above zero, and the mask
    /// covers products that can't be bought.
    /// </summary>
    public void SetRechargeInfo(RechargeCommodityDataVo recharge)
    {
        Name.text = recharge.recharge_name;
        // 充值商品没有额外属性
        ExtraRewardDes.SetText(string.Empty);
        // 充值商品没有售价              
        Price.SetActiveEx(false);
        // {0:N} formats with group separators and the culture's default decimals; for example,
        // 1234.5 gives 1,234.50 under the invariant culture.
        RechargePriceText.SetText(string.Format("￥ {0:N}", recharge.Price));
        BonusIcon.SetActiveEx(recharge.IsBonus);
        // 设置图片
        mCommoditySpriteInfo._spriteName = recharge.recharge_pic;
        Icon.spriteInfo = mCommoditySpriteInfo;
        Icon.SetNativeSize();
        if (recharge.limit > 0)
        {
            CountGo.gameObject.SetActiveEx(true);
            Count.text = recharge.limit.ToString();
            mLimitSpriteInfo._spriteName = "shangdian_xiangou";
            CountGo.spriteInfo = mLimitSpriteInfo;
        }
        else
        {
            CountGo.gameObject.SetActiveEx(false);
        }
        Mask.SetActiveEx(!recharge.CanBuy);
        LimitDateText.SetText(string.Format("{0}#$a7c9ded2$#", GameTimeTool.GetRechargeTime(recharge.expire_time)));        
    }

    /// <summary>
    /// The recharge-only texts are cleared first so that text left on this cell by SetRechargeInfo
    /// doesn't stay visible.
    /// </summary>
    public void SetModel(StoreModel model)
    {
        mStoreModel = model;
        LimitDateText.SetText(string.Empty);
        RechargePriceText.SetText(string.Empty);
        ExtraRewardDes.SetText(string.Empty);
        Price.SetActiveEx(true);
        Icon.spriteInfo = mStoreModel.Config.GetIcon();
        Icon.SetNativeSize();
        // Scale goes back to 1 because the memory branch shrinks the icon to 0.7 and the cell may
        // show a different reward later.
        Icon.transform.localScale = Vector3.one;
        // The reward type picks the decoration: a trump gets an element and rarity frame, a memory
        // gets a frame scaled to 0.7 like its icon, and anything else hides both.
        if (mStoreModel.Config.Reward.Unit.type == CRUnit.Type.trump)
        {
            TrumpConfig trumpConfig = ConfigModel<TrumpConfig>.Get(mStoreModel.Config.Reward.Unit.id);
            Element.gameObject.SetActiveEx(true);
            Element.spriteInfo = trumpConfig.GetElementIcon();
            Frame.gameObject.SetActiveEx(true);
            Frame.spriteInfo = trumpConfig.GetRarityFrame();
            Frame.SetNativeSize();
            Frame.transform.localScale = Vector3.one;
            // 不是null，说明是角色的起始碎片
            if (trumpConfig.role_id > 0)
            {
                // Shows the icon of the unit the role decomposes into.
                RoleChip.SetActiveEx(true);
                var roleCfg = ConfigModel<RoleConfig>.Get(trumpConfig.role_id);
                RoleChip.spriteInfo = roleCfg.Decompose.Unit.GetIcon();
            }
            else
            {
                RoleChip.SetActiveEx(false);
            }
        }
        else if (mStoreModel.Config.Reward.Unit.type == CRUnit.Type.memory)
        {
            MemoryConfig memoryCfg = ConfigModel<MemoryConfig>.Get(mStoreModel.Config.Reward.Unit.id);
            Icon.transform.localScale = Vector3.one * 0.7f;
            Element.gameObject.SetActiveEx(false);
            Frame.gameObject.SetActiveEx(true);            
            Frame.spriteInfo = memoryCfg.GetMemoryFrame();
            Frame.SetNativeSize();
            Frame.transform.localScale = Vector3.one * 0.7f;
            RoleChip.SetActiveEx(false);
        }
        else
        {
            Element.gameObject.SetActiveEx(false);
            Frame.gameObject.SetActiveEx(false);
            RoleChip.SetActiveEx(false);
        }
        Name.text = mStoreModel.Config.goods_name;
        CRUnit price = mStoreModel.Config.Cost.Unit;
        Price.text = price.num.ToString();
        PriceType.spriteInfo = mStoreModel.Config.GetCoinIcon();

        // A negative Rest hides the stock badge. Zero or more shows it with max rather than the
        // remaining count, and picks the badge sprite by stock_refresh_type, which must be a valid
        // LimitSprite index.
        int rest = mStoreModel.Rest;
        if (rest < 0)
        {
            CountGo.gameObject.SetActiveEx(false);
        }
        else
        {
            CountGo.gameObject.SetActiveEx(true);

            Count.text = mStoreModel.max.ToString(); // 上限应该到最大值
            CountGo.spriteInfo = LimitSprite[mStoreModel.Config.stock_refresh_type];
        }
        Mask.SetActiveEx(!mStoreModel.CanBuy);
    }

    /// <summary>
    /// Opens the info view only for item rewards; a missing model or config, or any other reward
    /// type, does nothing.
    /// </summary>
    public void OnDetail()
    {

        if (mStoreModel == null || mStoreModel.Config == null)
        {
            return;
        }

        var reward = mStoreModel.Config.Reward;
        if (reward.Unit.type != CRUnit.Type.item)
            return;

        var unitCfg = reward.Unit.GetItemConfig();
        unitCfg.OpenInfoView();
    }


    public void OnBuyItem()
    {
        OnCellClick();
    }
}

public class StoreItemPage : ViewController, ITableViewDataSource
{
    public TableViewController GridView;
    private List<StoreModel> _models;
    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.ViewPage;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        // Each refresh reloads and re-sorts the list before the grid reloads, so cell indexes
        // match _models.
        RestetData();
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    void RestetData()
    {
        _models = StoreModel.GetCurrentList();
        _models.Sort(SortModel);

        GridView.Reload();
    }

    /// <summary>
    /// Buyable entries come first, then higher Config.sort, then higher config_id. For example, if
    /// former has sort 5 and latter has sort 3, the result is 3 - 5 = -2, so former stays ahead.
    /// </summary>
    public int SortModel(StoreModel former, StoreModel latter)
    {
        if (former.CanBuy != latter.CanBuy)
        {
            if (latter.CanBuy)
                return 1;
            return -1;
        }

        var sort = latter.Config.sort - former.Config.sort;
        if (sort != 0)
        {
            return sort;
        }

        return latter.config_id - former.config_id;
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // Opens BuyConfirmView asynchronously and gives it the model at the clicked cell's index
        // once the view exists.
        ViewController.Navigation.OpenViewAsync<BuyConfirmView>(false, ret =>
        {
            (ret as BuyConfirmView).SetBuyInfo(_models[cell.Index]);
        });
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _models.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {

    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every cell has the same fixed 430 by 210 size.
        return new Vector2(430f, 210f);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        // Treats each cell as a StoreItemIcon and fills it from the model at its index.
        var itemIcon = cell as StoreItemIcon;
        itemIcon.SetModel(_models[cell.Index]);
    }
}
