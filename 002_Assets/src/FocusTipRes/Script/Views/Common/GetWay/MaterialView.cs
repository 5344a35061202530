/*
 * Dialog that lists where an item can be obtained and serves as the table data source for
 * ItemFromCell rows. SetMaterial must run before the table is filled. It copies the item's
 * sources, drops main-event entries, sorts them, fills the header and reloads Grid. A cell's jump
 * press reaches OnJumpCell through SendMessageUpwards. That closes the dialog and runs the chosen
 * source's jump. Opening plays a short scale pop on AniTrans.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MaterialView : ViewController, ITableViewDataSource
{
    public static string PATH = "UI/Common/MaterialView";

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public UIText ItemName;
    public UIImage Icon;
    public UIImage IconBG;
    public UIText ItemDesText;
    public UIText ItemCount;
    public Transform AniTrans;

    public TableViewController Grid;

    List<SourceUnit> list;
    private ItemConfig m_ItemConfig;

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {

    }

    public int OnCellCountGet(TableViewController table)
    {
        return list.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {

    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return ItemFromCell.CellSize;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as ItemFromCell).SetItemFrom(list[cell.Index]);
    }

    public void SetMaterial(ItemConfig config)
    {
        m_ItemConfig = config;

        // Copying the sources lets RemoveAll and Sort run without altering the config's own Source
        // collection.
        list = new List<SourceUnit>(m_ItemConfig.Source);
        list.RemoveAll((unit)=>unit.IsMainEvent());
        list.Sort(SourceUnit.Sort);

        Icon.spriteInfo = m_ItemConfig.GetIcon();
        IconBG.spriteInfo = m_ItemConfig.GetFrameBG();

        ItemName.text = m_ItemConfig.item_name;
        ItemDesText.text = m_ItemConfig.description;
        ItemCount.text ="#$50c57b0c$#" + ItemModel.GetCount(m_ItemConfig.item_id);
        Grid.Reload();

        // If no sources are left after filtering, this dialog closes and the plain item info view
        // opens instead.
        if (list.Count == 0)
        {
            OnCloseClick();
            CommonInfoViewHelper.OpenPropInfoView(config);
        }
    }

    void OnJumpCell(System.Object o)
    {
        // o is the Index boxed by ItemFromCell.OnJump, so it points into the same filtered, sorted
        // list the cells were built from.
        int index = (int)o;
        var unit = list[index];
        OnCloseClick();
        unit.Jump();
    }

    public void OnViewOpenBegan()
    {
        // The panel grows to 110% over 0.1s, then settles back to full size over 0.08s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
    }

    public void OnViewOpenEnded()
    {

    }

    public void OnViewCloseBegan()
    {

    }

    public void OnViewCloseEnded()
    {

    }
}
