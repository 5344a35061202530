/*
 * Lists the goods of one shop category as a table with category tabs and a currency display.
 * StoreMainView picks the category through OnTagChange, which sets the filter value, rebuilds the
 * tabs through CreateTabControl and updates the currency slots. OnTabChanged and OnTypeChange then
 * narrow the filtered list to one cate_id for the table. Awake loads and sorts every store model
 * once, and later filters read that sorted list. mTabEntryCache links a tab's position back to its
 * ShopType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dateable_ExtendMethod;

public class StoreView : ViewController, ITableViewDataSource
{
    public TableViewController Table;
    public TabControl TabControl;
    public UIText NoProductTips;
    public UIText Count;
    public UIImage Icon;

    /// <summary>
    /// Defaults to gold, and mCurrentTagValue starts at 1. Outside the activities tag, OnTagChange
    /// sets the value to the tag's integer.
    /// </summary>
    protected ShopTag mCurrentTag = ShopTag.gold;
    protected int mCurrentTagValue = 1;
    protected ShopType mCurrentTab = ShopType.UseProps;
    /// <summary>
    /// All store models, sorted once in Awake; the lists below are filtered views of it.
    /// </summary>
    protected List<StoreModel> mDatas = new List<StoreModel>();
    protected List<StoreModel> mStoreModels = new List<StoreModel>();
    /// <summary>
    /// Goods for the current tag, from CreateTabControl; mStoreModels is the subset for the
    /// selected tab.
    /// </summary>
    protected List<StoreModel> mCurrentTagDatas = new List<StoreModel>();
    protected TabControlEntry mTabControlEntry = new TabControlEntry();
    protected List<TabControlEntry> mTabControlEntries = new List<TabControlEntry>();
    // key:cate_id
    public Dictionary<int, TabEntry> mTabEntryCache = new Dictionary<int, TabEntry>();
    public struct TabEntry
    {
        public int Index;
        public ShopType Type;
        public string Name;
        public TabEntry(int index, ShopType type, string name)
        {
            Index = index;
            Type = type;
            Name = name;
        }
    }

    #region 货币
    /// <summary>
    /// Currency display slots. Awake adds the parent of Icon as slot 0, and UpdateCurrency clones
    /// that slot when an activity needs more.
    /// </summary>
    List<GameObject> currencyObjs = new List<GameObject>();

    #endregion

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

    protected override void Awake()
    {
        base.Awake();

        currencyObjs.Add(Icon.transform.parent.gameObject);

        mDatas = UserModel<StoreModel, StoreConfig>.List(true);
        // Empty or null data skips sorting; CreateTabControl later returns early on the same
        // check.
        if (mDatas == null || mDatas.Count < 1) return;
        mDatas.Sort(Sort);
    }

    /// <summary>
    /// Orders by parent_cate_id descending, then cate_id ascending, then sort descending. For
    /// example, a parent 2 item comes before a parent 1 item. Within parent 1, cate 3 comes before
    /// cate 5, and inside one cate a sort of 9 comes before a sort of 4.
    /// </summary>
    public int Sort(StoreModel a1, StoreModel a2)
    {
        if (a1.Config.parent_cate_id != a2.Config.parent_cate_id)
            return -a1.Config.parent_cate_id.CompareTo(a2.Config.parent_cate_id);
        else if (a1.Config.cate_id != a2.Config.cate_id)
            return a1.Config.cate_id.CompareTo(a2.Config.cate_id);
        else
            return -a1.Config.sort.CompareTo(a2.Config.sort);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        Table.Reload();
    }

    public void OnTagChange(ShopTag tag, int tagValue = -1)
    {
        mCurrentTag = tag;
        // Activity stores identify themselves by tagValue (their act_store_id), and other tags use
        // their own enum value. Either way the result is compared against parent_cate_id.
        mCurrentTagValue = tag == ShopTag.activities ? tagValue : (int)tag;
        CreateTabControl();
        UpdateCurrency();
    }

    private void UpdateCurrency()
    {
        if(mCurrentTag == ShopTag.activities)
        {
            // Collects one display unit per distinct cost. Items are deduplicated by id and other
            // currencies by type. For example, costs of gold, gold, item 501 and item 501 give two
            // units.
            List<CRUnit> units = new List<CRUnit>();
            foreach (StoreModel data in mCurrentTagDatas)
            {
                CRUnit seUnit = data.Config.Cost.Unit;
                if(seUnit.type == CRUnit.Type.item)
                {
                    if (!units.Exists(u => u.id == seUnit.id))
                    {
                        units.Add(seUnit);
                    }
                }
                else
                {
                    if(!units.Exists(u => u.type == seUnit.type))
                    {
                        units.Add(seUnit);
                    }
                }
            }

            GameObject iconObj = Icon.transform.parent.gameObject;
            // Clones only the shortfall. With two units and the single slot added in Awake, addNum
            // is 1; a negative value adds nothing, and the extra slots are hidden below.
            int addNum = units.Count - currencyObjs.Count;
            for (int i = 0; i < addNum; i++)
            {
                currencyObjs.Add(GameObject.Instantiate(iconObj, iconObj.transform.parent, false));
            }
            for (int i = 0; i < currencyObjs.Count; ++i)
            {
                if (i < units.Count)
                {
                    currencyObjs[i].SetActiveEx(true);
                    GameObject curerncy = currencyObjs[i];
                    UIImage iconImage = curerncy.GetComponentInChildren<UIImage>();
                    UIText  countText = curerncy.GetComponentInChildren<UIText>();
                    SetCurrency(iconImage, countText, units[i].type, units[i]);
                }
                else
                {
                    currencyObjs[i].SetActiveEx(false);
                }
            }
        }
        else
        {
            // Starts at 1 because slot 0 holds Icon and Count, which the switch fills directly.
            for (int i = 1; i < currencyObjs.Count; ++i)
            {
                currencyObjs[i].SetActiveEx(false);
            }

            switch (mCurrentTag)
            {
                case ShopTag.gold:
                    SetCurrency(Icon, Count, CRUnit.Type.gold);
                    break;

                case ShopTag.faith:
                    SetCurrency(Icon, Count, CRUnit.Type.faith_free);
                    break;

                case ShopTag.friend:
                    SetCurrency(Icon, Count, CRUnit.Type.friendly);
                    break;

                case ShopTag.rolecoin:
                    SetCurrency(Icon, Count, CRUnit.Type.rolecoin);
                    break;
            }
        }
    }

    private void SetCurrency(UIImage iconImage, UIText countText, CRUnit.Type type, CRUnit unit = null)
    {
        switch (type)
        {
            case CRUnit.Type.gold:
                iconImage.spriteInfo = GameImageTool.GetGoldIcon();
                countText.text = PlayerModel.gold.ToString();
                break;

            case CRUnit.Type.faith_free:
                iconImage.spriteInfo = GameImageTool.GetFaithIcon();
                // The faith display shows the sum of both faith balances.
                countText.text = (PlayerModel.faith + PlayerModel.faith_free).ToString();
                break;

            case CRUnit.Type.friendly:
                iconImage.spriteInfo = GameImageTool.GetFriendlyIcon();
                countText.text = PlayerModel.friendly.ToString();
                break;

            case CRUnit.Type.rolecoin:
                iconImage.spriteInfo = GameImageTool.GetRoleCoinIcon();
                countText.text = PlayerModel.roleCoin.ToString();
                break;

            case CRUnit.Type.item:
                // Items need the unit itself for icon and amount, so this case requires a non-null
                // unit.
                iconImage.spriteInfo = unit.GetSmallIcon();
                countText.text = unit.GetMax().ToString();
                break;
        }
    }

    protected void CreateTabControl()
    {
        // The cache and lists are cleared only after this check, so with no data the previous tabs
        // stay in place.
        if (mDatas == null || mDatas.Count < 1) return;
        mTabEntryCache.Clear();
        mTabControlEntries.Clear();
        mCurrentTagDatas.Clear();

        // Keeps enabled goods under the current parent category that have a negative stock, a
        // positive stock_refresh_type or a positive Rest.
        mCurrentTagDatas = mDatas.FindAll((m) => m.Config.parent_cate_id == mCurrentTagValue && m.Config.enabled > 0 && 
        (m.Config.stock < 0 || m.Config.stock_refresh_type > 0 || m.Rest > 0));

        if (mCurrentTagDatas == null || mCurrentTagDatas.Count < 1) return;

        // Keeps only the first model of each cate_id, preserving the sorted order. Models with
        // cate_ids 3, 3 and 5 yield one entry for 3 and one for 5, which become tab indices 0 and
        // 1.
        var cateIDs = mCurrentTagDatas.WhereEx((x, i) => mCurrentTagDatas.FindIndex((z) => z.Config.cate_id == x.Config.cate_id) == i);
        int index = 0;
        foreach (var item in cateIDs)
        {
            mTabControlEntry = new TabControlEntry(((ShopType)item.Config.cate_id).GetDescription());
            mTabControlEntries.Add(mTabControlEntry);
            // Keyed by cate_id, and the stored Index matches the tab's position in
            // mTabControlEntries, which OnTypeChange relies on for its reverse lookup.
            mTabEntryCache.AddOrReplace(item.Config.cate_id, new TabEntry(index, (ShopType)item.Config.cate_id, mTabControlEntry.TabHeadTitle)); 
            index++;
        }

        TabControl.BindTabs(mTabControlEntries);
    }

    public void OnTabChanged(int index, GameObject go)
    {
        OnTypeChange(index, go);
    }

    public void OnTypeChange(int index, GameObject go)
    {
        // Searches the cache for the entry whose Index matches the clicked tab, which recovers the
        // ShopType that CreateTabControl assigned to that position.
        var entry = mTabEntryCache.FirstEx((x) => x.Value.Index == index);
        mCurrentTab = entry.Value.Type;
        // The list is cleared before the early return, so an empty tag leaves the table with no
        // cells.
        mStoreModels.Clear();
        int cate_id = (int)mCurrentTab;

        if (mCurrentTagDatas == null || mCurrentTagDatas.Count < 1) return;
        mStoreModels = mCurrentTagDatas.FindAll((m) => m.Config.cate_id == cate_id);
        // For the rolecoin tag's Other tab, keeps only goods whose reward id matches the Decompose
        // unit of a role the player holds.
        if (mCurrentTag == ShopTag.rolecoin && mCurrentTab == ShopType.Other)
        {
            // 仅筛选拥有的英雄粉尘
            var DecomposeID = new HashSet<int>();
            var Roles = UserModel<RoleModel, RoleConfig>.List(false);
            for (int i = 0; i < Roles.Count; i++)
            {
                var id = Roles[i].Config.Decompose.Unit.id;
                if (!DecomposeID.Contains(id))
                {
                    DecomposeID.Add(id);
                }
            }
            mStoreModels = mStoreModels.FindAll((m) => DecomposeID.Contains(m.Config.Reward.Unit.id));
        }
        Table.Reload();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(230, 260);
    }

    public int OnCellCountGet(TableViewController table)
    {
        // Showing the empty-state tip here keeps it in sync with every table reload.
        NoProductTips.gameObject.SetActiveEx(mStoreModels.Count == 0);
        return mStoreModels.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var item = cell as StoreItemIcon;
        item.SetModel(mStoreModels[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
		Navigation.OpenViewAsync<BuyConfirmView>(false, (ret) =>
        {
            // Records the current tag, tab and filter value before handing the chosen model to the
            // confirmation view.
            StoreModel.SetLastTagAndType(mCurrentTag, mCurrentTab, mCurrentTagValue);
            (ret as BuyConfirmView).SetBuyInfo(mStoreModels[cell.Index]);
        }
        );
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public void __Store_BuyGoods()
    {
        // Re-runs the whole tag setup with the current values, which refilters goods by Rest and
        // refreshes the currency counts. For non-activity tags the passed value is ignored and the
        // tag's integer is used.
        OnTagChange(mCurrentTag, mCurrentTagValue);
    }

    #region Button事件

    public void OnClickChangeFaith()
    {
    }
    #endregion
}
