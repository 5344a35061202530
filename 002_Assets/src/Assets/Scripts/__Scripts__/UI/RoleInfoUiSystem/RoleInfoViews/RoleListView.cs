/*
 * Lists the player's roles in a grid and acts as the grid's data source. Awake and RefreshUI
 * rebuild _models from the user role list and sort it by a sort type and direction stored in
 * LocalData. The grid then asks for the count, the size and each cell's contents by index into
 * _models. Depending on the mode set through SetViewFor, a tap either opens RoleInfoView with the
 * whole sorted list, so that view can step to neighbouring roles, or sends a helper request. In
 * helper mode the view closes when __User_SetHelper fires. The role add, update and delete
 * handlers all rebuild through RefreshUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RoleListView : ViewController, ITableViewDataSource
{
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
            return TextConfig.Tr(10200005);
        }
    }

    public GridListController GridListView;
    public UIText SortText;
    public UIText RoleCount;

    private List<RoleModel> _models;
    private RoleSortType _sortType;
    /// <summary>
    /// Sort direction handed to RoleModel.SortWith. SortConfirm stores only 1 or -1, and Sort and
    /// RefreshUI treat every value above zero as one direction and the rest as the other.
    /// </summary>
    private int _increase = 1;
    private int _index = 0;//当前是第几个角色的index
    private RoleViewFor m_ViewFor;

    protected override void Awake()
    {
        base.Awake();
        var sortType = LocalData.GetInt(LocalDataType.RoleListSortType, 0);
        _sortType = (RoleSortType)sortType;
        // With nothing stored, the direction starts at -1, which SortView shows as down = 1.
        // ResetData runs here so that _models exists before the grid first asks for a count.
        _increase = LocalData.GetInt(LocalDataType.RoleListIncrease, -1);
        ResetData();
    }

    public void Sort()
    {
        // SortView works with a down flag rather than a sign: an _increase of 1 becomes 0 and -1
        // becomes 1. SortConfirm maps it back.
        int down = _increase > 0 ? 0 : 1;
        Navigation.OpenViewAsync<SortView>(false, (ret) =>
        {
            (ret as SortView).SetViewInfo(SortType.Role, (int)_sortType, down, SortConfirm, SortType.UpDown);
        });
    }

    public void SortConfirm(int sortType, int down)
    {
        _sortType = (RoleSortType)sortType;
        // Stores the new order only; the list is re-sorted the next time ResetData runs from
        // RefreshUI.
        _increase = down > 0 ? -1 : 1;
        LocalData.SetInt(LocalDataType.RoleListSortType, sortType);
        LocalData.SetInt(LocalDataType.RoleListIncrease, _increase);
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        // Data must be rebuilt before Reload so the grid counts and draws the new list.
        ResetData();
        GridListView.Reload();
        SortText.text = SortstringConfig.GetString(SortType.Role, (int)_sortType) + SortstringConfig.GetString(SortType.UpDown, _increase > 0 ? 0 : 1);
        // Owned role count over RoleConfig.GetValidCount, for example 12/80.
        RoleCount.text = UserModel<RoleModel, RoleConfig>.Count() + "/" + RoleConfig.GetValidCount();
    }

    private void ResetData()
    {
        _models = UserModel<RoleModel, RoleConfig>.List(false);

        RoleModel.SortWith(_sortType, _increase, _models);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // cell.Index indexes _models, the same sorted list the grid was built from. That list is
        // handed to RoleInfoView for stepping between roles.
        if (m_ViewFor == RoleViewFor.RoleLookUp)
        {
            table.PlayAudio(0);
            Navigation.OpenViewAsync<RoleInfoView>(true,
                (ret) =>
                {
                    var view = ret as RoleInfoView;
                    view.SetModelID(_models[cell.Index], _models);
                });
        }
        else if (m_ViewFor == RoleViewFor.Helper)
        {
            table.PlayAudio(1);
            PlayerRequest.SetHepler(_models[cell.Index].id);
        }
    }

    public void __RoleModelAdd()
    {
        RefreshUI();
    }

    public void __RoleModelUpdate()
    {
        RefreshUI();
    }

    public void __RoleModelDelete()
    {
        RefreshUI();
    }

    #region  GridList代理

    public int OnCellCountGet(TableViewController table)
    {
        return _models.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        // A long press opens the detail view in every mode, unlike a tap, which depends on
        // m_ViewFor.
        Navigation.OpenViewAsync<RoleInfoView>(true,
            (ret) =>
            {
                var view = ret as RoleInfoView;
                view.SetModelID(_models[cell.Index], _models);
            });
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(170, 170);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        RoleIcon icon = cell as RoleIcon;
        // Reuses the cell's own removed state; this list never changes it.
        icon.SetModelInLookUp(_models[cell.Index], _sortType);
    }

    #endregion CustomGridList代理

    #region UpdateUI

    private void SetRoleSupNum(object o)
    {
        Utils.Log("SetRoleSupNum");
    }

    private void SetRoleBupNum(object o)
    {
        Utils.Log("SetRoleBupNum");
    }

    private void SetRoleEupNum(object o)
    {
        Utils.Log("SetRoleEupNum");
    }

    private void SetRoleEndingNum(object o)
    {
        Utils.Log("SetRoleEndingNum");
    }


    public void SetViewFor(RoleViewFor viewFor)
    {
        m_ViewFor = viewFor;
    }

    private void __User_SetHelper()
    {
        // Closes only in helper mode, once the helper change is reported.
        if (m_ViewFor == RoleViewFor.Helper)
        {
            OnCloseClick();
        }
    }

    #endregion
}
