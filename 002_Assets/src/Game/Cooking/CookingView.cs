using System.Collections.Generic;
using UnityEngine;

// 烹饪：选择食谱书
public class CookingView : ViewController, ITableViewDataSource
{
    public TableViewController Table;

    private List<ItemModel> m_Books = new List<ItemModel>();
    private int m_Selected = -1;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        m_Books = UserModel<ItemModel, ItemConfig>.List(false);
        Table.Reload();
    }

    public ItemModel SelectedBook
    {
        get { return m_Selected >= 0 && m_Selected < m_Books.Count ? m_Books[m_Selected] : null; }
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return CookBookIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Books.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var icon = cell as CookBookIcon;
        icon.SetBook(m_Books[cell.Index]);
        icon.SetSelected(cell.Index == m_Selected);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        m_Selected = cell.Index;
        Table.Reload();
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
