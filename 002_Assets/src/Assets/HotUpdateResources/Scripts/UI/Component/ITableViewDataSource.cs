/*
 * Callbacks a table view pulls from its source: the cell count, each cell's size by index, content
 * updates, and click and long-press handling.
 */
using UnityEngine;

/// <summary>
/// TableViewController 的数据源, 由持有列表的界面实现
/// </summary>
public interface ITableViewDataSource
{
    int OnCellCountGet(TableViewController table);
    Vector2 OnCellSizeGet(TableViewController table, int index);
    void OnCellUpdate(TableViewController table, TableViewCell cell);
    void OnCellClick(TableViewController table, TableViewCell cell);
    void OnCellLongTouch(TableViewController table, TableViewCell cell);
}
