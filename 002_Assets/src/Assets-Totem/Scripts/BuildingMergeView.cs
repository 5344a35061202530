/*
 * Lists the merge recipes of a building in a table and shows the selected recipe on a detail page
 * for items, materials or trumps. SetMerge loads the recipes with CombineConfig.GetMerges and
 * marks each one open when its build_lv is within the building level. RefreshUI then filters them
 * by the current tab into m_Condicates, which feeds the table callbacks and SetPageInfo through
 * m_selectedIndex. Show and Start both reload the recipes for config id 121003. Show first picks
 * the tab from the item selected in ItemDataModel.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BuildingMergeView : ViewController , ITableViewDataSource
{
	public static string TitleFormat = string.Empty;

	public UIText LevelText;
	public UIImage BuildType;
	public TableViewController Grid;
	public TabHeader TagHeader;
	public MergeItemPage ItemPage;
	public MergeTrumpPage TrumpPage;
    public GameObject NoOpenTip;
    public UIText BuildName;
    public UIText BuildLevel;


	/// <summary>
	/// Holds every recipe of the building. m_Condicates holds the recipes for the current tab only.
	/// </summary>
	private List<CombineConfig> m_Merges;
	private List<CombineConfig> m_Condicates = new List<CombineConfig>();
	private BuildingModel m_BuildingModel;
	private CombineConfig m_Selected;

	private int m_selectedIndex;


	private MergeType m_MergeType;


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
		get { return TextConfig.Tr(20050101); }
	}

    public void SetMerge(BuildingModel model,MergeType mergeType)
	{
		m_BuildingModel = model;
		m_MergeType = mergeType;
        // The tab header is moved to match mergeType before the recipes are loaded.
        TagHeader.OnHeadClick((int)mergeType);
        m_Merges = CombineConfig.GetMerges (model.config_id);
        foreach (var merge in m_Merges)
        {
            // A recipe needing build level 3 is open at building level 3 or above.
            merge.openState = merge.build_lv <= m_BuildingModel.level;
        }
	}

	protected ItemDataModel mItemDataModel;

	protected override void Awake()
	{
		base.Awake ();
		mItemDataModel = ModelMgr.GetInstance ().GetModel<ItemDataModel> ();
	}
	void Start()
	{
        SetMerge(BuildingModel.GetFromConfigId(121003), m_MergeType);
	}

	public void Show()
	{
		if(mItemDataModel.SelectItem != null)
		{
			// Item types 3, 7, 13 and 14 open the Material tab, and every other type opens the
			// Item tab. The selection is cleared so it is used only once.
			switch(mItemDataModel.SelectItem.item_type) 
			{
			case 3:
			case 7:
			case 13:
			case 14:
				m_MergeType = MergeType.Material;
				break;
			default:
				m_MergeType = MergeType.Item;
				break;
			}
			mItemDataModel.SelectItem = null;
		}
        SetMerge(BuildingModel.GetFromConfigId(121003), m_MergeType);
	}

	public override void RefreshUI ()
	{
		base.RefreshUI ();
		ResetData();

		Grid.Reload();
        SetPageInfo();

        LevelText.text = TextConfig.Tr(10000005) + " " + m_BuildingModel.level;

	}

    void ResetData()
    {
        m_Condicates.Clear();

        foreach (var data in m_Merges)
        {
            // Recipe type is one higher than the MergeType value, so MergeType value 0 matches
            // type 1.
            if (data.type == ((int)m_MergeType + 1))
            {
                m_Condicates.Add(data);
            }
        }

        //按条件排序
        m_Merges.Sort(SortComparer);
    }
	/// <summary>
	/// Orders recipes by build_lv, then by id. For example, levels 2 and 5 give -3, so the level-2
	/// recipe comes first.
	/// </summary>
	int SortComparer (CombineConfig a , CombineConfig b)
	{
        if (a.build_lv != b.build_lv)
        {
            return a.build_lv - b.build_lv;
        }

        return a.id - b.id;
	}

    public void OnCellClick(TableViewController table ,TableViewCell cell)
    {
        // Clicking the cell that is already selected does nothing. Otherwise the highlight moves
        // from the old cell to the new one and the page refreshes.
        if(m_selectedIndex == cell.Index)
        {
            return;
        }

        (Grid.GetCell(m_selectedIndex , true) as MergeItemIconNew).SetSelected(false);
        m_selectedIndex = cell.Index;
        (Grid.GetCell(m_selectedIndex , true) as MergeItemIconNew).SetSelected(true);
        SetPageInfo();
    }

	public int OnCellCountGet (TableViewController table)
	{
        return (m_Condicates == null) ? 0 : m_Condicates.Count;
	}

	public void OnCellLongTouch (TableViewController table,TableViewCell cell)
	{
		var item = cell as MergeItemIconNew;
		CRUnit unit = item.MergeReward.Unit;
		// Item and material rewards open their item info. Trump rewards look up TrumpConfig by the
		// reward id.
		switch (m_MergeType) {
		case MergeType.Item:
		case MergeType.Material:
			unit.GetItemConfig().OpenInfoView();
			break;
		case MergeType.Trump:
			ConfigModel<TrumpConfig>.Get(unit.id , true).OpenInfoView();
			break;
		default:
			break;
		}

	}
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MergeItemIconNew.CellSize;
    }

	public void OnCellUpdate (TableViewController table,TableViewCell cell)
	{
		var item = cell as MergeItemIconNew;
		item.SetConfig (m_Condicates[cell.Index]);
        item.SetSelected(cell.Index == m_selectedIndex);
	}

	public void OnTagChanged (int index, GameObject go)
	{
		m_MergeType = (MergeType)index;
        // Changing tab resets the selection to the first recipe and scrolls to the top before
        // refreshing.
        m_selectedIndex = 0;
        Grid.MoveToTop();
        RefreshUI();
	}

    void SetPageInfo()
    {
        CombineConfig config = m_Condicates[m_selectedIndex];

        // Only the page for the current type is shown. Item and Material share ItemPage.
        switch (m_MergeType)
        {
            case MergeType.Material:
            case MergeType.Item:
                ShowGameObject(TrumpPage.gameObject, false);
                ShowGameObject(ItemPage.gameObject, true);
                ItemPage.SetItem(config);
                break;
            case MergeType.Trump:
                ShowGameObject(ItemPage.gameObject, false);
                ShowGameObject(TrumpPage.gameObject, true);
                TrumpPage.SetItem(config);
                break;
            default:
                break;
        }

        // The lock tip is toggled only when its state differs, so it is shown exactly when the
        // recipe is not open.
        if(config.openState == NoOpenTip.activeSelf)
            NoOpenTip.SetActiveEx(!config.openState);
        if(!config.openState)
        {
            // For a locked recipe, the labels show the building name and the build level it needs.
            BuildName.text = TextConfig.Tr(10800001,m_BuildingModel.Config.build_name);
            BuildLevel.text = TextConfig.Tr(10800002, config.build_lv);
        }
    }

    void ShowGameObject(GameObject go , bool isshowing)
    {
        if (go.activeSelf != isshowing)
        {
            go.SetActiveEx(isshowing);
        }
    }

    protected override void OnDestroy()
    {
        // Reward data is reset before the base view is torn down.
        RewardModel.ResetData();
        base.OnDestroy();
    }
}
