/*
 * Confirms selling a set of cards: SetModels keeps them for the left grid and folds their sell
 * rewards into one entry per resource type and id for the right grid. Both grids use this class as
 * data source and are told apart by comparing the table with LeftGrid. Confirm checks that each
 * card can be deleted before asking TrumpRequest to sell, and __Trump_Sell shows a notice and
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 出售卡牌确认: 左边为出售的卡牌, 右边为获得的资源
/// </summary>
public class TrumpSaleListView : ViewController, ITableViewDataSource
{
    public GridListController LeftGrid;
    public GridListController RightGrid;

    List<TrumpModel> _leftModels;
    List<CRUnit> _rightModels = new List<CRUnit>();

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        LeftGrid.Reload();
        RightGrid.Reload();
    }

    public void SetModels(List<TrumpModel> models)
    {
        _leftModels = models;
        // Two cards that each sell for 100 of type A, id 1 end as one entry of 100 + 100 = 200;
        // fresh CRUnit objects hold the sums, so the config's Sell entries are left as they were.
        Dictionary<CRUnit.Type, Dictionary<int, CRUnit>> dict = new Dictionary<CRUnit.Type, Dictionary<int, CRUnit>>();
        _rightModels.Clear();
        foreach (TrumpModel item in models)
        {
            foreach (CRUnit crun in item.Config.Sell)
            {
                if (!dict.ContainsKey(crun.type))
                {
                    dict[crun.type] = new Dictionary<int, CRUnit>();
                }
                if (!dict[crun.type].ContainsKey(crun.id))
                {
                    CRUnit unit = new CRUnit();
                    unit.type = crun.type;
                    unit.id = crun.id;
                    dict[crun.type][crun.id] = unit;
                    // A unit is added to the list only when first seen, so the list keeps
                    // first-seen order while later amounts add onto the same object through the
                    // dictionary.
                    _rightModels.Add(unit);
                }
                dict[crun.type][crun.id].num += crun.num;
            }
        }
    }

    public void OnClickConfirm()
    {
        foreach (TrumpModel model in _leftModels)
        {
            // One card that fails the check ends the confirm with no sell request sent and the
            // view left open.
            if (!model.DeleteEnabled(1))
                return;
        }
        TrumpRequest.TrumpSell(_leftModels);
    }

    public void OnClickCancel()
    {
        OnCloseClick();
    }

    void __Trump_Sell()
    {
        TextChangedView.AddChangedAndShow(TextConfig.Tr(10200013));
        OnCloseClick();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(125, 125);
    }

    public int OnCellCountGet(TableViewController table)
    {
        if (table == LeftGrid)
        {
            return _leftModels == null ? 0 : _leftModels.Count;
        }
        // Any table other than LeftGrid is taken as the right grid.
        return _rightModels.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        if (table == LeftGrid)
        {
            (cell as TrumpIconNew).SetModelInSplitOrSale(_leftModels[cell.Index], TrumpSortType.Evo);
        }
        else
        {
            (cell as ResourceIcon).SetCrUnit(_rightModels[cell.Index]);
        }
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        if (table == LeftGrid)
        {
            CommonInfoViewHelper.OpenTrumpInfoView(_leftModels[cell.Index]);
        }
        else
        {
            CommonInfoViewHelper.OpenPropInfoView(_rightModels[cell.Index]);
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
