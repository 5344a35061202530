/*
 * A page for combining an item from a recipe. SetItem loads the recipe, works out how many batches
 * the player can afford, and calls RefreshUI. RefreshUI redraws the name, held count, daily limit,
 * ingredient grid, gold cost and buttons from that state. The add and minus handlers change the
 * chosen count and redraw. The page is also the data source for the ingredient grid, whose cells
 * show each cost times the chosen count. OnConfirm sends the merge, and on success the affordable
 * maximum drops and the result view opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MergeItemPage : ViewController, ITableViewDataSource
{
	public UIText ItemName;
	public DBText LimitText;
    public UIImage IconForMerge;
	public UIText itemCount;
    public UIText CostGold;
    public UIText MergeCount;
    public VELDEBEXButton ConfirmBtn;
    public VELDEBEXButton AddBtn;
    public VELDEBEXButton AddTenBtn;
    public VELDEBEXButton MinusBtn;
    public VELDEBEXButton MinusTenBtn;
    public GameObject CostGo;
    public GameObject CountGo;
    public HListController ItemGrid;


    CombineConfig m_Config;
    ItemConfig m_ItemConfig;
    List<CRUnit> CostItems;
    CRUnit m_GoldCost;
    /// <summary>
    /// m_Count is the chosen number of batches. maxCount is how many batches holdings and gold
    /// allow, set in SetItem.
    /// </summary>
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
        CountGo.SetActiveEx(m_Config.openState);

        ItemName.text = m_ItemConfig.item_name;
        {
            var count = ItemModel.GetCount(m_ItemConfig.item_id);
            itemCount.text = count.ToString();
        }

        IconForMerge.spriteInfo = m_ItemConfig.GetIcon();

        if (m_Config.day_limit > 0)
        {
            LimitText.gameObject.SetActiveEx(true);
            LimitText.SetValues(m_Config.day_limit);
        }
        else
        {
            LimitText.gameObject.SetActiveEx(false);
        }

        // Only the lower bound is enforced here. A count above maxCount stays as it is, and
        // Confirm is disabled further down instead.
        if (m_Count < 1)
            m_Count = 1;

        // Reloading makes every ingredient cell redraw with the new count.
        ItemGrid.Reload();

        if (m_GoldCost != null)
            SetGold(m_GoldCost.num * m_Count);
        else
            SetGold(0);

        ConfirmBtn.gameObject.SetActiveEx(m_Config.openState);
        if (m_Config.openState)
        {
            // Minus buttons disable at 1 and add buttons disable once the count reaches maxCount.
            // With maxCount 0 and count 1, both add buttons and Confirm are disabled.
            MinusBtn.SetEnabled(m_Count > 1);
            MinusTenBtn.SetEnabled(m_Count > 1);
            AddBtn.SetEnabled(m_Count < maxCount);
            AddTenBtn.SetEnabled(m_Count < maxCount);
            ConfirmBtn.SetEnabled(m_Count <= maxCount);
            MergeCount.text = m_Count.ToString();
        }
        else
            ConfirmBtn.SetEnabled(false);
    }

    protected void SetGold(long gold)
    {
        if (gold <= 0)
            CostGold.text = string.Format(NormalFormat, 0);

        // The red format is used when the player lacks the gold, the normal format otherwise.
        if (!PlayerModel.IsEnough(CRUnit.Type.gold, gold))
        {
            CostGold.text = string.Format(RedFormat, gold);
        }
        else
        {
            CostGold.text = string.Format(NormalFormat, gold);
        }
    }


    public void SetItem(CombineConfig itemConfig)
    {
        m_Config = itemConfig;

        m_ItemConfig = ConfigModel<ItemConfig>.Get(m_Config.Reward.Unit.id, true);

        CostItems = m_Config.ItemCost;

        m_Count = 1;
        // maxCount starts at long.MaxValue and drops to the fewest whole batches any cost allows,
        // using integer division. Holding 25 of an item that costs 10 per batch gives 2.
        maxCount = long.MaxValue;
        foreach (var item in CostItems)
        {
            var count = ItemModel.GetCount(item.id);
            var tokenCount = count / item.num;
            if (tokenCount < maxCount)
                maxCount = tokenCount;
        }

        // A gold extra cost caps maxCount the same way, from the player's gold.
        m_GoldCost = m_Config.ExtraCost.Unit;
        if (m_GoldCost != null)
        {
            var tokenCount = PlayerModel.gold / m_GoldCost.num;
            if (tokenCount < maxCount)
                maxCount = tokenCount;
        }

        RefreshUI();
    }
    public void AddOne()
    {
        m_Count += 1;
        RefreshUI();
    }
    public void AddTen() {
        m_Count += 10;
        RefreshUI();
    }
    public void MinusOne()
    {
        m_Count -= 1;
        RefreshUI();
    }
    public void MinusTen() {
        m_Count -= 10;
        RefreshUI();
    }
    public void OnConfirm()
    {
        Utils.Log("ready to merge item");
        CombineRequest.Merge(m_Config.id, m_Count, CombineSucess);
    }

    void CombineSucess()
    {
        // The merged batches are taken off maxCount without recounting holdings, and the count
        // goes back to 1.
        maxCount = maxCount - m_Count;
        m_Count = 1;
         ViewController.Navigation.OpenViewAsync<BuildingMergeResultView>();

    }

    void OnLongTouchMergeItemIcon(object o)
    {
        ItemIconNew data = o as ItemIconNew;
        // The index must fall inside the cost list before an info view is opened.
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
        // Cells are shrunk to 0.8 scale. Each is then given its cost times the chosen count, so 2
        // batches at 5 each passes 10.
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
