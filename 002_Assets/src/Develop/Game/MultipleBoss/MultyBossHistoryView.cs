/*
 * Dialog listing a multi-boss model's fight records in a table. SetModel must supply the model
 * before the table asks for data. The cell count is the record count, or zero when record is null,
 * and each cell gets the model plus the record at its index. Clicks and long touches do nothing.
 */
using UnityEngine;

public class MultyBossHistoryView : ViewController, ITableViewDataSource
{
    MultyBossModel _model;
    
    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    void Start()
    {

    }

    public void SetModel(MultyBossModel model)
    {
        _model = model;
    }

    #region ITableViewDataSource implementation

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return MultyBossHistoryCell.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _model.record == null? 0 : _model.record.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var cell1 = cell as MultyBossHistoryCell;
        cell1.SetModel(_model, _model.record[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {

    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {

    }

    #endregion
}
