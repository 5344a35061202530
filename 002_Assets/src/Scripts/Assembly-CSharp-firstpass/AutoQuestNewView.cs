/*
 * Dialog for sending one role on an automatic quest to the explore point named by
 * QuestRequest.explore_id. RefreshUI loads that explore, lists the roles not already on an auto
 * quest, preselects one and builds the sorted list of durations. The chosen role and duration
 * index are kept in QuestRequest so OnClickConfirm can send them. The success notice
 * __Quest_AutoQuest closes the dialog. Reward cells are redrawn on every role change because they
 * are drawn with the selected role.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 新的派遣: 选择角色和时间后雇佣探险
/// </summary>
public class AutoQuestNewView : ViewController, ITableViewDataSource
{
    public UIText ExploreName;
    public UIText Description;
    public UIText SelectRoleName;
    public TableViewController RoleTable;
    public GridListController RewardGrid;
    public TableViewController TimeTable;
    public VELDEBEXButton ConfirmBtn;

    private MapExploreModel _explore;
    private List<RoleModel> _roles;
    private RoleModel _selectRole;
    private List<int> _times = new List<int>();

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
        _explore = UserModel<MapExploreModel, MapExploreConfig>.Get(QuestRequest.explore_id);
        ExploreName.text = _explore.Config.explore_tag + " " + _explore.Config.explore_name;
        Description.text = _explore.Config.description;

        _roles = UserModel<RoleModel, RoleConfig>.ListWith(r => !AutoQuestModel.RoleInAutoQuest(r.id));
        // Prefers the last role sent, if it is still free; otherwise the first free role. There is
        // no selection when every role is busy.
        _selectRole = _roles.Find(r => r.id == AutoQuestModel.LastAutoQuestRoleId);
        if (_selectRole == null && _roles.Count > 0)
        {
            _selectRole = _roles[0];
        }
        RoleTable.Reload();
        //派遣时长(秒): MapExploreTime 的键, 由短到长
        _times.Clear();
        foreach (var key in ConfigModel<GameConfigConfig>.User.MapExploreTime.Keys)
        {
            // Keys are turned into ints so the sort is numeric: 600 comes before 3600, whereas a
            // string sort would put "3600" first.
            _times.Add(key.ToInt());
        }
        _times.Sort();
        // Reapplies the duration index already stored in QuestRequest.
        ChooseTime(QuestRequest.time_index);
    }

    public void ChooseTime(int index)
    {
        QuestRequest.time_index = index;
        TimeTable.Reload();
        UpdateSelect();
    }

    private void UpdateSelect()
    {
        // With no free role, role_id becomes null and the confirm button is disabled.
        QuestRequest.role_id = _selectRole != null ? _selectRole.id : null;
        SelectRoleName.text = _selectRole != null ? _selectRole.GetNickName() : string.Empty;
        ConfirmBtn.SetEnabled(_selectRole != null);
        RewardGrid.Reload();
    }

    public void OnClickConfirm()
    {
        QuestRequest.SetAutoQuest();
    }

    /// <summary>
    /// Named for the success notice of route Quest/AutoQuest, which Request sends as "__" plus the
    /// route with "/" replaced by "_".
    /// </summary>
    public void __Quest_AutoQuest()
    {
        OnCloseClick();
    }

    public int OnCellCountGet(TableViewController table)
    {
        if (table == RoleTable)
        {
            return _roles == null ? 0 : _roles.Count;
        }
        if (table == TimeTable)
        {
            return _times.Count;
        }
        // Any other table is the reward grid, which stays empty until an explore is loaded.
        return _explore == null ? 0 : _explore.Config.Reward.Count;
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        if (table == TimeTable)
        {
            return new Vector2(150, 100);
        }
        // The time table uses a fixed size, and the other tables take the cell size from their
        // icon class.
        return table == RoleTable ? RoleIcon.CellSize : ResourceIcon.CellSize;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        if (table == RoleTable)
        {
            (cell as RoleIcon).SetModelInQuest(_roles[cell.Index], RoleSortType.QuestAbility);
        }
        else if (table == TimeTable)
        {
            (cell as QuestTimeIcon).SetTime(_times[cell.Index], cell.Index == QuestRequest.time_index);
        }
        else
        {
            (cell as ResourceIcon).SetResourceInAutoQuest(_explore.Config.Reward[cell.Index], _selectRole);
        }
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        if (table == RoleTable)
        {
            _selectRole = _roles[cell.Index];
            UpdateSelect();
        }
        else if (table == TimeTable)
        {
            ChooseTime(cell.Index);
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
