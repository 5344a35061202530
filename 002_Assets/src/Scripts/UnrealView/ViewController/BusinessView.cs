/*
 * Merchant dialog that lists every BusinessModel entry sorted by id, shows the refresh cost when
 * there is one, and updates the countdown to next_fresh_date every frame. The refresh button calls
 * StoreRequest.GetBusiness with true. The flush and business handlers rebuild everything, while
 * the exchange handler only reloads cells from the current list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商人：用道具交换道具，可花费刷新
/// </summary>
public class BusinessView : ViewController, ITableViewDataSource
{
    public TableViewController Table;
    public UIText RefreshTime;
    public UIText RefreshCost;
    public UIImage RefreshCostIcon;

    private List<BusinessModel> mModels = new List<BusinessModel>();

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    protected BusinessDataModel mBusinessDataModel;

    protected override void Awake()
    {
        base.Awake();
        // The data model is fetched once here; RefreshUI and Update both read it, so Awake must
        // run before them.
        mBusinessDataModel = ModelMgr.GetInstance().GetModel<BusinessDataModel>();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        mModels.Clear();
        mModels.AddRange(UserModel<BusinessModel, StoreConfig>.Datas.Values);
        // Sorting by id gives a fixed order, since dictionary values come in no set order.
        mModels.Sort((a, b) => a.id.CompareTo(b.id));
        Table.Reload();

        CRUnit cost = mBusinessDataModel.fresh_cost.Unit;
        // The whole cost group, which is the parent of the cost text, is hidden when there is no
        // refresh cost.
        RefreshCost.transform.parent.gameObject.SetActiveEx(cost != null);
        if (cost != null)
        {
            RefreshCost.text = cost.num.ToString();
            RefreshCostIcon.spriteInfo = cost.GetSmallIcon();
        }
    }

    void Update()
    {
        // The remaining-time text is recomputed every frame from next_fresh_date.
        RefreshTime.text = GameTimeTool.GetRestTime(mBusinessDataModel.next_fresh_date);
    }

    /// <summary>
    /// 花费刷新商品
    /// </summary>
    public void OnRefreshClick()
    {
        StoreRequest.GetBusiness(true);
    }

    #region ITableViewDataSource
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(800f, 150f);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mModels.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as BusinessCell).SetModel(mModels[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
    #endregion

    public void __business_FlushObject()
    {
        RefreshUI();
    }

    public void __business_BusinessObject()
    {
        RefreshUI();
    }

    /// <summary>
    /// Reloads cells from the current list without rebuilding it or the refresh cost.
    /// </summary>
    public void __business_ExchangeObject()
    {
        Table.Reload();
    }
}
