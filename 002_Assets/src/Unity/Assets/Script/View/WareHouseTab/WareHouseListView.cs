/// <summary>
/// Warehouse list that filters the user's items by the selected tab and shows them as ItemIconNew
/// cells of 165 by 170. OnTabChanged stores the tab index, rebuilds the filtered list and reloads
/// the grid, then refreshes any ViewController on the tab's own GameObject. Tabs 0 to 4 each match
/// fixed item_type values, tab 3 matching three of them, and any other index matches type 5. The
/// list stays null until the first refresh, so the cell count is zero until then. Clicking or
/// long-pressing a cell opens that item's info view, and destroying the view resets RewardModel
/// data.
/// </summary>
public class WareHouseListView : ViewController, ITableViewDataSource
{
    public GridListController GridListView;

    private int PageIndex;
    private ItemModelType CurrentType;
    private System.Collections.Generic.List<ItemModel> _currentItems;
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
            return "#$30b40c$#";
        }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        this.ResetData();
        this.GridListView.Reload();
    }

    private void ResetData()
    {
        this._currentItems = UserModel<ItemModel,ItemConfig>.ListWith((ItemModel o) =>
        {
            switch (this.PageIndex)
            {
                case 0:
                    return o.Config.item_type == 12;
                case 1:
                    return o.Config.item_type == 2;
                case 2:
                    return o.Config.item_type == 8;
                case 3:
                    return o.Config.item_type == 3 || o.Config.item_type == 7 || o.Config.item_type == 14;
                case 4:
                    return o.Config.item_type == 13;
                default:
                    return o.Config.item_type == 5;
            }
        });
    }

    public void OnTabChanged(int index, UnityEngine.GameObject go)
    {
        this.PageIndex = index;
        this.RefreshUI();
        ViewController page = go != null ? go.GetComponent<ViewController>() : null;
        if (page != null) page.RefreshUI(); // 页签自带的页面 (如 WareHouseTrumpPage)
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        ItemModel itemModel = this._currentItems[cell.Index];
        itemModel.OpenInfoView();
    }

    public int OnCellCountGet(TableViewController table)
    {
        if (this._currentItems == null)
        {
            return 0;
        }
        return this._currentItems.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        ItemModel itemModel = this._currentItems[cell.Index];
        itemModel.OpenInfoView();
    }

    public UnityEngine.Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new UnityEngine.Vector2(165f, 170f);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        ItemModel itemModel = this._currentItems[cell.Index];
        ItemIconNew itemIconNew = cell as ItemIconNew;
        itemIconNew.SetNormalModel(itemModel);
    }

    protected override void OnDestroy()
    {
        RewardModel.ResetData();
        base.OnDestroy();
    }
}
