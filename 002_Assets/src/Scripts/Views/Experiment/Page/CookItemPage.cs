/*
 * Page that serves as the data source for a grid of CookItemIconNew cells built from a list of
 * item configs. SetItems stores the list and reloads the grid. SetCallBack supplies the handler
 * that receives the tapped item. A tap plays a click sound and passes the matching config to that
 * handler. A long press opens the item's info view.
 */
using UnityEngine;
using System.Collections.Generic;

public class CookItemPage : ViewController , ITableViewDataSource
{
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public TableViewController Grid;

    private List<ItemConfig> m_Items;

    UnityEngine.Events.UnityAction<ItemConfig>  m_Callback;
    public void SetCallBack(UnityEngine.Events.UnityAction<ItemConfig> callback)
    {
        m_Callback = callback;
    }

    //设置buff物品信息
    public void SetItems(List<ItemConfig> list)
    {
        // The list is kept by reference, so later changes to it show up on the next reload.
        m_Items = list;
        Grid.Reload();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return CookItemIconNew.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Items.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as CookItemIconNew).SetConfig(m_Items[cell.Index]);
        // Each updated cell is drawn at 75% of its size in x and y.
        cell.transform.localScale = new Vector3(0.75f, 0.75f, 0.0f);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        (cell as CookItemIconNew).PlayAudio("Sound/ui/button006");
        // With no callback set, a tap only plays the sound.
        if (m_Callback != null)
        {
            m_Callback(m_Items[cell.Index]);
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        m_Items[cell.Index].OpenInfoView();
    }
}
