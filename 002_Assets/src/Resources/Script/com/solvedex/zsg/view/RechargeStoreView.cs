/*
 * Lists recharge products grouped into tabs. Start asks for the products, and the callback takes
 * TabRechargeDict from RechargeCommodityDataModel, adds one tab per key in the dictionary's
 * enumeration order and selects the first. Selecting a tab looks up its list by tab title, sorts
 * it by ascending sort value and reloads the table, whose cells are StoreItemIcon. Clicking a cell
 * opens RechargePurchaseView. A manual status refresh sends a heart beat, then blocks repeats for
 * RefreshInterval seconds, counted down in Update.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RechargeStoreView : ViewController, ITableViewDataSource
{
    public TableViewController Table;
    public TabControl TabControl;
    public RectTransform TabControlRect;
    public UIText NoProductTips;

    protected string mTabName;
    protected RechargeCommodityDataVo mRechargeData;
    protected RechargeCommodityDataVo mClickRechargeData;
    protected List<RechargeCommodityDataVo> mCommoditys;
    protected Dictionary<string, List<RechargeCommodityDataVo>> mTabRechargeDict;
    #region ViewController

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }

    public override string ViewNameStr
    {
        get { return "#$d5bb3f72$#"; }
    }
    #endregion
    
    protected List<TabControlEntry> mTabControlEntries = new List<TabControlEntry>();
    private float CurrTime;
    private bool TimeStart = false;
    /// <summary>
    /// Seconds left before another manual refresh is accepted. Each accepted press resets it from
    /// RefreshInterval.
    /// </summary>
    private int CountDown = 10;
    protected int RefreshInterval = 10;


    private void Start()
    {
        MysteryShopRequest.GetProducts(GetProductsCallback);
    }

    private void GetProductsCallback()
    {
        mTabRechargeDict = ModelMgr.GetInstance().GetModel<RechargeCommodityDataModel>().TabRechargeDict;
        CreateTabControl();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        Table.Reload();
    }

    protected void CreateTabControl()
    {
        mTabControlEntries.Clear();

        // With no product data the tab strip is hidden and no tab is selected.
        if (mTabRechargeDict != null && mTabRechargeDict.Count > 0)
        {
            TabControlRect.SetActiveEx(true);

            foreach (var key in mTabRechargeDict.Keys)
            {
                mTabControlEntries.Add(new TabControlEntry(key));
            }

            TabControl.BindTabs(mTabControlEntries);

            //默认选中Tab
            OnTabChanged(0, null);
        }
        else
        {
            TabControlRect.SetActiveEx(false);
        }
    }

    public void OnTabChanged(int index, GameObject go)
    {
        if(mTabRechargeDict != null && mTabRechargeDict.Count >= index && mTabControlEntries != null && mTabControlEntries.Count >= index)
        {
            if (mTabRechargeDict.TryGetValue(mTabControlEntries[index].TabHeadTitle, out mCommoditys))
            {
                mCommoditys.Sort(Sort);
            }
        }
        
        Table.Reload();
    }

    /// <summary>
    /// Orders by ascending sort value. Equal values return 0, and List.Sort does not keep their
    /// original order.
    /// </summary>
    protected int Sort(RechargeCommodityDataVo a1, RechargeCommodityDataVo a2)
    {
        if (a1.sort.CompareTo(a2.sort) != 0)
        {
            return a1.sort.CompareTo(a2.sort);
        }
        return 0;
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(230, 260);
    }

    public int OnCellCountGet(TableViewController table)
    {
        // Side effect: NoProductTips shows whenever no tab list is selected yet or the current one
        // is empty.
        NoProductTips.gameObject.SetActiveEx((mCommoditys == null || mCommoditys.Count == 0));
        return mCommoditys == null ? 0 : mCommoditys.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        mRechargeData = mCommoditys[cell.Index];

        if (mRechargeData == null)
            return;

        (cell as StoreItemIcon).SetRechargeInfo(mRechargeData);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        mClickRechargeData = mCommoditys[cell.Index];

        if (mClickRechargeData == null)
            return;

        // The callback reads the mClickRechargeData field when the view becomes available.
        Navigation.OpenViewAsync<RechargePurchaseView>(false, (ret) =>
          {
              var view = ret as RechargePurchaseView;
              view.SetRechargeInfo(mClickRechargeData);
          });
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    /// <summary>
    /// 手动刷新状态
    /// </summary>
    public void OnRefreshStatusClick()
    {
        // While the cooldown runs, a press only shows text 10000009.
        if (TimeStart && CountDown > 0)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10000009));
            return;
        }
        CountDown = this.RefreshInterval;
        this.CurrTime = Time.time;
        TimeStart = true;
        HeartBeatRequest.SendHeartBeat();
    }

    private void Update()
    {
        if (TimeStart)
        {
            //刷新时间到
            if (Time.time - CurrTime >= 1f)
            {
                CountDown--;
                CurrTime += 1f;

                if (CountDown <= 0)
                {
                    TimeStart = false;
                }
            }
        }
    }
}
