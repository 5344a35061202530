/*
 * Preview dialog for breaking down trumps. The left grid lists the trumps to decompose and the
 * right grid the combined items they yield; soul is totalled separately into one number. SetModels
 * must be called before RefreshUI, and it folds every trump's Decompose list into one unit per id.
 * Confirm sends a single decompose request for the whole list, but only if every trump passes
 * DeleteEnabled(0). __Trump_Decompose then shows a message, clears reward data and closes the
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrumpBrokenListView : ViewController, ITableViewDataSource
{
    public GridListController LeftGrid;
    public GridListController RightGrid;

    public UIText SoulNum;
    List<TrumpModel> _leftModels;
    /// <summary>
    /// Merged non-soul yields, one unit per id, rebuilt on each SetModels call.
    /// </summary>
    List<CRUnit> _rightModels = new List<CRUnit>();
    /// <summary>
    /// Total soul over all listed trumps, shown in SoulNum.
    /// </summary>
    int _soulNum;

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
        SoulNum.text = _soulNum.ToString();
    }

    public void SetModels(List<TrumpModel> models)
    {
        RewardModel.ResetData();
        _leftModels = models;
        Dictionary<int, CRUnit> dict = new Dictionary<int, CRUnit>();
        CRUnit unit = null;
        _soulNum = 0;
        foreach (TrumpModel item in models)
        {
            List<CRUnit> cruns = item.Config.Decompose;
            foreach (CRUnit crun in cruns)
            {
                if (crun.type == CRUnit.Type.soul)
                {
                    _soulNum += crun.num;
                }
                else
                {
                    // Units are merged by id alone and keep the type of the first entry seen. For
                    // example, two trumps each yielding 3 of id 7 give one unit with num 6.
                    if (!dict.ContainsKey(crun.id))
                    {
                        unit = new CRUnit();
                        unit.type = crun.type;
                        unit.id = crun.id;
                        dict[crun.id] = unit;
                    }
                    dict[crun.id].num += crun.num;
                }
            }
        }
        _rightModels.Clear();
        foreach (var data in dict)
        {
            _rightModels.Add(data.Value);
        }
    }

    public void OnClickConfirm()
    {
        foreach (TrumpModel model in _leftModels)
        {
            // If any trump fails DeleteEnabled(0), no request is sent for the list.
            if (!model.DeleteEnabled(0))
                return;
        }
        TrumpRequest.TrumpDecompose(_leftModels);
    }

    public void OnClickCancel()
    {
        OnCloseClick();
    }

    void __Trump_Decompose()
    {
        TextChangedView.AddChangedAndShow(TextConfig.Tr(10200014));
        RewardModel.ResetData();
        OnCloseClick();
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(125, 125);
    }

    public int OnCellCountGet(TableViewController table)
    {
        // Both grids share this data source and are told apart by GameObject name; any table not
        // named LeftTableView is treated as the right grid.
        if (table.gameObject.name == "LeftTableView")
        {
            if (_leftModels == null) return 0;
            return _leftModels.Count;
        }
        else
        {
            if (_rightModels == null) return 0;
            return _rightModels.Count;
        }
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        if (table.gameObject.name == "LeftTableView")
        {
            TrumpModel model = _leftModels[cell.Index];
            TrumpIconNew icon = cell as TrumpIconNew;
            icon.SetModel(model);
        }
        else
        {
            CRUnit crun = _rightModels[cell.Index];
            (cell as ResourceIcon).SetCrUnit(crun);
        }
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // Left cells open the trump's info view, right cells the item info for the merged unit.
        if (table.gameObject.name == "LeftTableView")
        {
            CommonInfoViewHelper.OpenTrumpInfoView(_leftModels[cell.Index]);
        }
        else
        {
            CRUnit crun = _rightModels[cell.Index];
            CommonInfoViewHelper.OpenPropInfoView(crun);
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
