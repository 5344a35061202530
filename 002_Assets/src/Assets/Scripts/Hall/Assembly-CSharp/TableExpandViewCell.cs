/*
 * A table cell that can be expanded, starting collapsed, and routes its clicks to whichever owner
 * it has.
 */
using UnityEngine;

public class TableExpandViewCell : TableViewCell
{
    /// <summary>
    /// 视窗控制器
    /// </summary>
    [HideInInspector]
    public TableExpandView tableExpandView;
    /// <summary>
    /// 是否展开标示
    /// </summary>
    [HideInInspector]
    public bool IsExpand;

    /// <summary>
    /// 创建格子
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        IsExpand = false;
    }

    /// <summary>
    /// 格子点击事件
    /// </summary>
    public override void OnCellClick()
    {
        // Routing order: the table view controller's View as a data source, then tableExpandView,
        // otherwise a message named "OnClick" plus the runtime type name, e.g.
        // "OnClickTableExpandViewCell", is sent up the hierarchy.
        if (tableViewController != null)
        {
            (tableViewController.View as ITableViewDataSource).OnCellClick(tableViewController, this);
        }
        else if (tableExpandView != null)
        {
            tableExpandView.OnCellClick(this);
        }
        else
        {
            SendMessageUpwards("OnClick" + GetType(), this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
