/*
 * The same merge flow as the item page, for a recipe whose reward is a trump. SetItem computes how
 * many batches holdings and gold allow. RefreshUI draws the name, limit, trump icon, ingredient
 * grid and gold cost. OnConfirm sends the merge with a success callback. No method here raises
 * m_Count above 1, so every merge is a single batch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MergeTrumpPage : ViewController, ITableViewDataSource
{
    public GameObject TrumpIconPrefab;
    public GameObject TrumpIconObj;
	public UIText ItemName;
	public DBText LimitText;
    public UIImage TrumpFrameBG;
    public UIImage IconForMerge;
	public UIImage TrumpElement;
	public UIImage TrumpFrame;
    public UIText CostGold;
    public VELDEBEXButton ConfirmBtn;
    public GameObject CostGo;

    CombineConfig m_Config;
    TrumpConfig m_TrumpConfig;
    List<CRUnit> CostItems;
    CRUnit m_GoldCost;
    public HListController TrumpGrid;
    /// <summary>
    /// The trump icon instance is created on the first RefreshUI and reused by later ones.
    /// </summary>
    GameObject _trumpIcon;

    long m_Count = 1;
    long maxCount = 100;

    string NormalFormat = "<color=#814C13>{0}</color>";
    string RedFormat = "<color=#FF0000>{0}</color>";

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();


        ItemName.text = m_TrumpConfig.trump_name;

        if (m_Config.day_limit > 0)
        {
            LimitText.gameObject.SetActiveEx(true);
            LimitText.SetValues(m_Config.day_limit);
        }
        else
        {
            LimitText.gameObject.SetActiveEx(false);
        }
        // It is spawned under TrumpIconObj at 1.4 scale and centred. Later refreshes only pass it
        // a new config.
        if (_trumpIcon == null) {
            _trumpIcon = Instantiate(TrumpIconPrefab, TrumpIconObj.Rect());
            _trumpIcon.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
            _trumpIcon.Rect().localPosition = Vector3.zero;
        }
        var newConfig = ConfigModel<TrumpConfig>.Get(m_TrumpConfig.trump_id);
        var trumpIconN = _trumpIcon.GetComponent<TrumpIconNew>();
        trumpIconN.SetConfig(newConfig);

        if (m_Count < 1)
            m_Count = 1;

        // The upper clamp applies only when maxCount is positive. With maxCount 0 the count stays
        // 1, and Confirm is disabled because 1 exceeds 0.
        if (maxCount > 0 && m_Count > maxCount)
            m_Count = maxCount;
        TrumpGrid.Reload();

        if (m_GoldCost != null)
            SetGold(m_GoldCost.num * m_Count);
        else
            SetGold(0);

        ConfirmBtn.gameObject.SetActiveEx(m_Config.openState);
        if (m_Config.openState)
        {
            ConfirmBtn.SetEnabled(m_Count <= maxCount);
        }
        else
            ConfirmBtn.SetEnabled(false);
    }

    protected void SetGold(long gold)
    {
        if (gold <= 0)
            CostGold.text = string.Format(NormalFormat, 0);

        // The red format marks gold the player cannot cover.
        if (!PlayerModel.IsEnough(CRUnit.Type.gold, gold))
        {
            CostGold.SetText(RedFormat, gold);
        }
        else
        {
            CostGold.SetText(NormalFormat, gold);
        }
    }


    public void SetItem(CombineConfig itemConfig)
    {
        m_Config = itemConfig;

        m_TrumpConfig = ConfigModel<TrumpConfig>.Get(m_Config.Reward.Unit.id);

        CostItems = m_Config.ItemCost;

        m_Count = 1;
        // maxCount becomes the fewest whole batches any ingredient allows by integer division.
        // Holding 9 of an item costing 4 per batch gives 2.
        maxCount = long.MaxValue;
        foreach (var item in CostItems)
        {
            var count = ItemModel.GetCount(item.id);
            var tokenCount = count / item.num;
            if (tokenCount < maxCount)
                maxCount = tokenCount;
        }

        // A gold extra cost, when present, caps maxCount from the player's gold in the same way.
        m_GoldCost = m_Config.ExtraCost.Unit;
        if (m_GoldCost != null)
        {
            var tokenCount = PlayerModel.gold / m_GoldCost.num;
            if (tokenCount < maxCount)
                maxCount = tokenCount;
        }

        RefreshUI();
    }


    public void OnConfirm()
    {
        Utils.Log("ready to merge Trump");
        CombineRequest.Merge(m_Config.id, m_Count, CombineSucess);
    }

    void CombineSucess()
    {

        // The merged batches are subtracted from maxCount rather than recounted, and the count
        // resets to 1 before the result view opens.
        maxCount = maxCount - m_Count;
        m_Count = 1;
        ViewController.Navigation.OpenViewAsync<BuildingMergeResultView>();
    }

    void OnLongTouchMergeItemIcon(object o)
    {
        TrumpIconNew data = o as TrumpIconNew;
        if (CostItems.Count > data.Index)
        {
            OpenItemInfoView(CostItems[data.Index].GetItemConfig());
        }
    }
    void OpenItemInfoView(ItemConfig config)
    {
        config.OpenInfoView();
    }


    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(122, 140);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return CostItems.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        // Cells are shrunk to 0.8 scale and given the per-batch cost times the count, so 1 batch
        // at 3 shows 3.
        cell.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        var itemConfig = ConfigModel<ItemConfig>.Get(CostItems[cell.Index].id);
        (cell as ItemIconNew).SetModelCostNum(itemConfig, m_Count * CostItems[cell.Index].num); //显示具体消耗多少
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        if (CostItems.Count > cell.Index)
        {
            OpenItemInfoView(CostItems[cell.Index].GetItemConfig());
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        if (CostItems.Count > cell.Index)
        {
            OpenItemInfoView(CostItems[cell.Index].GetItemConfig());
        }
    }
}
