/*
 * Store page that lists the current goods in a table, sorted so that buyable goods come first.
 * RefreshUI fetches StoreModel.GetCurrentList and sorts it before reloading the table. Clicking a
 * cell opens BuyConfirmView for that goods. GetCurrentIndex turns the scroll offset into a cell
 * index using the fixed 220-wide cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreSkinPage : ViewController , ITableViewDataSource
{
	public TableViewController	GridView;
	public UnityEngine.UI.ScrollRect Rect;

	List<StoreModel> _models;

	Vector2 cellSize = new Vector2(220, 446);

	Vector2 SizeDelta;
	float Width;

	public override ViewQueue	MyViewQueue	{	get	{	return ViewQueue.ViewPage;	}	}
	public override AidViewType	MyAidType	{	get	{	return AidViewType.None;	}	}

	protected override void Awake()
	{
		base.Awake();
		// The viewport size is read once at Awake and used as the visible width when bounding a
		// scroll to the right.
		SizeDelta = Rect.GetComponent<RectTransform>().sizeDelta;
	}

	public override void RefreshUI()
	{
		base.RefreshUI();
		
		ResetData();
		GridView.Reload();
	}


	void ResetData()
	{
		_models = StoreModel.GetCurrentList();
		_models.Sort(SortModel);
	}

	public int SortModel(StoreModel former , StoreModel latter)
	{
		//不可购买的排序靠后；
		if (!former.CanBuy && latter.CanBuy)
		{
			return 1;
		}
		if(!latter.CanBuy && former.CanBuy)
		{
			return -1;
		}

		// Goods with the same buyability are ordered by higher sort value first, then by higher
		// config_id. Example: former sort 5 and latter sort 3 give 3 - 5 = -2, so former stays
		// ahead.
		int cmp = latter.Config.sort - former.Config.sort;
		if (cmp != 0)
		{
			return cmp;
		}

		return latter.config_id - former.config_id;
	}

	public void OnCellClick(TableViewController table , TableViewCell cell)
	{
		ViewController.Navigation.OpenView<BuyConfirmView>(false).SetBuyInfo(_models[cell.Index]);
	}

	public int OnCellCountGet(TableViewController table)
	{
		return _models.Count;
	}

	public void OnCellLongTouch(TableViewController table , TableViewCell cell)
	{

	}

	public Vector2 OnCellSizeGet(TableViewController table , int index)
	{
		return cellSize;
	}

	public void OnCellUpdate(TableViewController table , TableViewCell cell)
	{
		StoreSkinIcon icon = cell as StoreSkinIcon;
		icon.SetModel(_models[cell.Index]);
	}

	public void MoveToLeft()
	{
		int currentIndex = GetCurrentIndex();
		int nextIndex = currentIndex - 4;	//向前移动四个cell
		if (nextIndex < 0)
			nextIndex = 0;
	}

	public void MoveToRight()
	{
		int currentIndex = GetCurrentIndex();
		int nextIndex = currentIndex + 4;	//向后移动四个cell

		float nextPos = -cellSize.x * nextIndex;
		int cellCount = OnCellCountGet(null);
		float MaxPos = -cellSize.x * cellCount + SizeDelta.x;	//边界

		nextPos = Mathf.Max(nextPos, MaxPos);
	}

	public int GetCurrentIndex()
	{
		float xPos = Rect.content.anchoredPosition.x;
		xPos = Mathf.Abs(xPos);	//靠右是边则为负，为了方便计算转绝对值

		float fCellIndex = xPos / cellSize.x;	//先计算一个浮点数的下标

		// Rounds up, so any partial scroll counts as the next cell: an offset of 330 / 220 = 1.5
		// gives index 2.
		int currentIndex = Mathf.CeilToInt(fCellIndex);
		return currentIndex;
	}
}
