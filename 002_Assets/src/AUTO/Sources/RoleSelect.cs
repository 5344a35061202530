/*
 * Dialog that lists the player's roles in a horizontal table, lets the player pick a sort key and
 * direction from a second table, and hands the chosen role to a callback. SetCallBack must run
 * first, because it fixes the context (Quest, Team or Town) and loads that context's saved sort
 * settings for the current user. Both tables share this one data source and are told apart by the
 * GameObject name "HTableView". The panel slides in on Start and slides out on close, and the sort
 * settings are saved once the slide-out ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class RoleSelectView : ViewController, ITableViewDataSource
{

    Action<RoleModel> _chooseCallBack;
    ChooseRoleFor _chooseFor;
    public HListController RoleView;
    public GridListController SortOptionView;
    public DBText CondMask;
    public UIText OptionTxt;
    public UIText SortTxt;
    public Transform AniTrans;
    public RoleModel RemoveRole;
    public GameObject OptionPannel;
    public override AidViewType MyAidType => AidViewType.None;
    List<RoleModel> _models;
    RoleModel m_chooseModel;
    RoleSortType _sortType;
    List<RoleSortType> _optionModels = new List<RoleSortType>();
    int m_roleIndex = -1;
    /// <summary>
    /// Sort direction kept as a sign: a positive value selects up/down text 0 and anything else
    /// selects text 1, and SortSelect flips it between -1 and 1.
    /// </summary>
    int _increase = -1;

    /// <summary>
    /// Config ids of roles left out of the list; it is empty by default, so no role is filtered
    /// unless a caller sets RemoveRoleIds.
    /// </summary>
    int[] _remove_role_ids = new int[0];
    public int[] RemoveRoleIds
    {
        get { return _remove_role_ids; }
        set { _remove_role_ids = value; }
    }

    public override ViewQueue MyViewQueue => ViewQueue.DialogView;

    void SetSort()
    {
        switch (_chooseFor)
        {
            case ChooseRoleFor.Quest:
                // Stored values are read per user. With nothing saved, Quest defaults to sort type
                // 10 and the other contexts to 0, each with direction -1, and an unmatched context
                // leaves both fields unchanged.
                _sortType = (RoleSortType)LocalData.GetInt(LocalDataType.QuestChooseRoleSortType, PlayerModel.user_id, 10);
                _increase = LocalData.GetInt(LocalDataType.QuestChooseRoleIncrease, PlayerModel.user_id, -1);
                break;
            case ChooseRoleFor.Team:
                _sortType = (RoleSortType)LocalData.GetInt(LocalDataType.TeamChooseRoleSortType, PlayerModel.user_id, 0);
                _increase = LocalData.GetInt(LocalDataType.TeamChooseRoleIncrease, PlayerModel.user_id, -1);
                break;
            case ChooseRoleFor.Town:
                _sortType = (RoleSortType)LocalData.GetInt(LocalDataType.TownChooseRoleSortType, PlayerModel.user_id, 0);
                _increase = LocalData.GetInt(LocalDataType.TownChooseRoleIncrease, PlayerModel.user_id, -1);
                break;
        }
    }
    void SortConfirm()
    {
        // Writes the sort type and direction under the same per-context keys SetSort reads, so the
        // choice is restored the next time.
        switch (_chooseFor)
        {
            case ChooseRoleFor.Quest:
                LocalData.SetInt(LocalDataType.QuestChooseRoleSortType, PlayerModel.user_id, (int)_sortType);
                LocalData.SetInt(LocalDataType.QuestChooseRoleIncrease, PlayerModel.user_id, _increase);
                break;
            case ChooseRoleFor.Team:
                LocalData.SetInt(LocalDataType.TeamChooseRoleSortType, PlayerModel.user_id, (int)_sortType);
                LocalData.SetInt(LocalDataType.TeamChooseRoleIncrease, PlayerModel.user_id, _increase);
                break;
            case ChooseRoleFor.Town:
                LocalData.SetInt(LocalDataType.TownChooseRoleSortType, PlayerModel.user_id, (int)_sortType);
                LocalData.SetInt(LocalDataType.TownChooseRoleIncrease, PlayerModel.user_id, _increase);
                break;
        }
    }
    public override void RefreshUI()
    {
        base.RefreshUI();
        ResetData();
    }

    void ResetData()
    {
        if (_chooseFor == ChooseRoleFor.Quest)
        {
            var _model = UserModel<MapExploreModel, MapExploreConfig>.Get(QuestRequest.explore_id);
            // For Quest, a role must be outside RemoveRoleIds and must also meet the condition of
            // the explore entry chosen by QuestRequest.explore_id.
            _models = UserModel<RoleModel, RoleConfig>.ListWith(o => !Array.Exists(RemoveRoleIds, id => id == o.config_id) && RoleHelper.IsMatchCondition(o, _model.Config.ConditionExplore));
            // When no role qualifies, CondMask shows the explore condition description joined with
            // commas in place of the empty list.
            if (_models.Count == 0)
            {
                CondMask.SetActiveEx(true);
                CondMask.SetValues(_model.Config.ConditionExplore.GetConditionDes(","));
            }
            else CondMask.SetActiveEx(false);
        }
        else
            _models = UserModel<RoleModel, RoleConfig>.ListWith(o => !Array.Exists(RemoveRoleIds, id => id == o.config_id));

        freshRolePannel();
    }

    void freshRolePannel()
    {
        OptionTxt.text = SortstringConfig.GetString(SortType.Role, (int)_sortType);
        SortTxt.text = SortstringConfig.GetString(SortType.UpDown, _increase > 0 ? 0 : 1);
        RoleModel.SortWith(_sortType, _increase, _models);

        // The RemoveRole role is pinned to the first slot after sorting, and OnCellUpdate draws
        // its cell with the flag set.
        if (RemoveRole != null)
        {
            int _index = _models.IndexOf(RemoveRole);
            _models.RemoveAt(_index);
            _models.Insert(0, RemoveRole);

        }
        RoleView.Reload();
    }

    void ResetOptionData()
    {
        _optionModels.Clear();
        foreach (RoleSortType type in Enum.GetValues(typeof(RoleSortType)))
            _optionModels.Add(type);
    }
    /// <summary>
    /// Role cells are 140 by 180 and sort option cells are 260 by 75; any table not named
    /// "HTableView" is treated as the option list.
    /// </summary>
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        if (table.gameObject.name == "HTableView")
        {
            return new Vector2(140, 180);
        }
        else
        {
            return new Vector2(260, 75);
        }
    }

    public int OnCellCountGet(TableViewController table)
    {
        if (table.gameObject.name == "HTableView")
        {
            if (_models == null)
                return 0;
            return _models.Count;
        }
        else
        {
            if (_optionModels == null)
                return 0;
            return _optionModels.Count;
        }
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        if (table.gameObject.name == "HTableView")
        {
            RoleIcon _cell = cell as RoleIcon;
            _cell.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            RoleModel _model = _models[cell.Index];
            _cell.SetModelInChooseRole(_model, _sortType, RemoveRole == _model);
        }
        else
        {
            SortOption _cell = cell as SortOption;
            var model = _optionModels[cell.Index];
            _cell.SetModel(model);
        }
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        if (table.gameObject.name == "HTableView")
        {
            // Clicking a role closes the dialog and passes that role to the callback. Clicking the
            // pinned RemoveRole plays sound 1 instead of sound 0.
            m_roleIndex = cell.Index;
            m_chooseModel = _models[cell.Index];
            CheckRoleState();

            if (RemoveRole == m_chooseModel)
                table.PlayAudio(1);
            else
                table.PlayAudio(0);
        }
        else
        {
            // Choosing a sort key re-sorts the role list at once and hides the option panel; the
            // key is saved only when the dialog closes.
            _sortType = _optionModels[cell.Index];
            freshRolePannel();
            OnCloseOptionSelect();
        }
    }

    void CheckRoleState()
    {
        ConfirmChooseRole();
    }

    void ConfirmChooseRole()
    {
        // OnCloseClick only starts the slide-out animation, so the callback runs before the view
        // has finished closing.
        OnCloseClick();
        if (_chooseCallBack != null)
        {
            _chooseCallBack(m_chooseModel);
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        if (table.gameObject.name == "HTableView")
        {
            // A long touch closes one view through Navigation and opens the role info view; the
            // lambda reads cell.Index only once the info view is ready.
            Navigation.CloseView(1);
            Navigation.OpenViewAsync<RoleInfoView>(true, ret =>
           {
               RoleInfoView _view = ret as RoleInfoView;
               _view.SetModelID(_models[cell.Index], null);
           });
        }
    }


    /// <summary>
    /// Starts true, so OnCloseClick is ignored until the opening slide in Start completes. It is
    /// set true again as soon as a close begins, so repeated clicks start only one slide-out.
    /// </summary>
    bool _closeing = true;
    public override void OnCloseClick()
    {
        if (_closeing == false)
        {
            _closeing = true;
            AVG.ActMoveTo _ani = new AVG.ActMoveTo();

            _ani.end = new Vector3(0, -150);
            _ani.time = 0.3f;
            _ani.onEnd = () =>
            {
                 // The base close and the saving of the sort settings both wait for the 0.3 second
                 // slide of AniTrans down to -150.
                 base.OnCloseClick();
                 SortConfirm();
            };
            _ani.run(AniTrans.gameObject);
        }
    }

    void Start()
    {
        if (_closeing == true)
        {
            AVG.ActMoveTo _ani = new AVG.ActMoveTo();

            _ani.end = new Vector3(0, 0);
            _ani.time = 0.3f;
            _ani.onEnd = () =>
            {
                _closeing = false;
            };
            _ani.run(AniTrans.gameObject);
        }
    }
    public void OptionSelect()
    {
        OptionPannel.gameObject.SetActiveEx(true);
        // The option list is rebuilt from every RoleSortType value before each reload.
        ResetOptionData();
        SortOptionView.Reload();
    }

    public void SortSelect()
    {
        _increase *= -1;
        freshRolePannel();
    }

    public void OnCloseOptionSelect()
    {
        OptionPannel.gameObject.SetActiveEx(false);
    }

    public void SetCallBack(Action<RoleModel> callback, ChooseRoleFor chooseRoleFor)
    {
        _chooseCallBack = callback;
        _chooseFor = chooseRoleFor;
        SetSort();
    }

    void __Town_Welfare()
    {
        if (!Hided)
        {
            OnCloseClick();
        }
    }
}
