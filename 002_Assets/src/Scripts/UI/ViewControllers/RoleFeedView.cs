/*
 * Gift view for one role: shows its love and mood, and lists every owned item of type 2 or 7 in a
 * table whose cells carry the role's feed record sprite for that item. Tapping a cell gives the
 * item to the role, and a long press opens the item's info. The take-item handler shows a change
 * tip and refreshes, and refreshing filters the list again so used-up items drop out.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 送礼: 礼物提升亲密度, 食物提升心情
/// </summary>
public class RoleFeedView : ViewController, ITableViewDataSource
{
    public UIText RoleName;
    public UIText LoveText;
    public UIText MoodText;
    public TableViewController Table;

    private RoleModel _model;
    private List<ItemModel> _items;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }

    public void SetModel(RoleModel model)
    {
        _model = model;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        RoleName.text = _model.Config.role_name;
        LoveText.text = _model.love + "/" + _model.max_love;
        MoodText.text = _model.mood.ToString();
        // The list is rebuilt on each refresh, keeping only items with a positive count and
        // item_type 2 or 7.
        _items = ItemModel.ListWith(o => o.num > 0 && (o.Config.item_type == 2 || o.Config.item_type == 7));
        Table.Reload();
    }

    public void __Role_TakeItem()
    {
        // Builds the tip from TakeItemTips entries 1, 2 and 3 in the form "1 2→3", so the array
        // needs at least four entries.
        TextChangedView.AddChangedAndShow(RoleRequest.TakeItemTips[1] + " " + RoleRequest.TakeItemTips[2] + "→" + RoleRequest.TakeItemTips[3]);
        RefreshUI();
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _items == null ? 0 : _items.Count;
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every cell has the fixed size 145 by 148.
        return new Vector2(145f, 148f);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        // Cells are expected to be ItemIconNew; any other cell type gives null here and the next
        // line throws.
        ItemIconNew icon = cell as ItemIconNew;
        icon.SetModel(_items[cell.Index]);
        // 角色对该物品的喂食记录 (喜欢、讨厌…), 没有记录时为 feed_0
        icon.Element.gameObject.SetActiveEx(true);
        icon.Element.spriteInfo = FeedRecordModel.GetRecordSprite(_model.config_id, _items[cell.Index].config_id);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        RoleRequest.TakeItem(_model, _items[cell.Index]);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        _items[cell.Index].OpenInfoView();
    }
}
