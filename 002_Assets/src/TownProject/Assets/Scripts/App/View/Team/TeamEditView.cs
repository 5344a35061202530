/*
 * Provides the team editing screen: it shows one team at a time, with its name, total power,
 * main-team marker, and either its role page or its trump page. Tab, arrow and icon handlers
 * change the shared team index, edit state and show state, then call RefreshUI to redraw from
 * TeamModel.GetTeam(m_TeamIndex + 1). Edits are not applied to the model here: renames, slot
 * changes and auto-sorts are sent through TeamRequest. Per-team sort choices persist in LocalData
 * as one string holding two digit characters per team.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamEditView : ViewController
{
    public GameObject Root;

    public VELDEBEXInputField TeamName;

    /// <summary>
    /// Reparented under the page marker of the current team in RefreshUI.
    /// </summary>
    public Transform TeamPageTip;//小红点
    public Transform[] TeamPages;//小红点父节点

    public UIText TeamIndex;//当前队伍的编号

    public UIText TotalPower;//队伍战力
    public UIImage MasterTeamTag;//是否是主队伍
    public VELDEBEXButton LeftBtn;
    public VELDEBEXButton RightBtn;
    public TabHeader Header;//切换队伍主界面
    public VELDEBEXButton ShowDetail;
    public VELDEBEXButton BtnTrumpAddition;//显示卡牌附加属性按钮
    public TeamRolePage RolePage;
    public TeamTrumpPage TrumpPage;

    /// <summary>
    /// One-based element filter for auto-sort; SortConfirm stores the sort view's zero-based value
    /// plus one.
    /// </summary>
    private int m_Element = 1;
    private TeamEditState m_TeamEditState;
    private TeamShowState m_TeamShowState;
    /// <summary>
    /// Zero-based position of the shown team; TeamModel ids are this plus one.
    /// </summary>
    private int m_TeamIndex;
    private TeamSortType m_TeamSortType;
    private TeamModel m_model;

    /// <summary>
    /// Two digits per team: the element, then the TeamSortType value. Team n uses characters 2n and
    /// 2n+1.
    /// </summary>
    private string m_TeamSortStr;
    /// <summary>
    /// Role slot clicked last; SetTeamRole reads it when the role selection returns.
    /// </summary>
    private int _selectRoleIndex;//队伍里面的第几个index上

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.TopLeft;
        }
    }

    public override string ViewNameStr { get { return TextConfig.Tr(10200002); } }

    protected override void Awake()
    {
        base.Awake();
        // A string that is missing or too short is rebuilt with "10" per team, meaning element 1
        // and sort type 0 (Atk). With 5 teams this gives "1010101010".
        m_TeamSortStr = LocalData.GetString(LocalDataType.TeamProperty, string.Empty);
        int teamCount = TeamModel.GetTeamCount();
        if (m_TeamSortStr == null || m_TeamSortStr.Length < teamCount * 2)
        {
            m_TeamSortStr = string.Empty;
            for (int i = 0; i < teamCount; i++)
            {
                m_TeamSortStr += "10";
            }
        }
        // Character arithmetic turns each digit into its number. For m_TeamIndex 2 the pair starts
        // at index 4, and "10" gives element 1 and Atk.
        int index = m_TeamIndex * 2;
        this.m_Element = m_TeamSortStr[index] - '0';
        int sortTemp = m_TeamSortStr[index + 1] - '0';
        m_TeamSortType = (TeamSortType)sortTemp;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        m_model = TeamModel.GetTeam(m_TeamIndex + 1);
        TeamPageTip.SetParent(TeamPages[m_TeamIndex]);
        TeamPageTip.Init();
        TeamIndex.text = (m_TeamIndex + 1).ToString();
        TeamName.text = m_model.team_name;
        // The marker compares the team's own id, while OnSetMaster compares m_TeamIndex + 1.
        this.MasterTeamTag.gameObject.SetActiveEx(m_model.team_id == PlayerModel.main_team_id);
        LeftBtn.gameObject.SetActiveEx(m_TeamIndex > 0);
        // The arrows allow indices 0 through 4; OnLastTeam and OnNextTeam rely on these buttons
        // being hidden at the ends.
        RightBtn.gameObject.SetActiveEx(m_TeamIndex < 4);
        BtnTrumpAddition.gameObject.SetActiveEx(m_TeamEditState == TeamEditState.Trump);
        ShowDetail.gameObject.SetActiveEx(m_TeamEditState == TeamEditState.Trump);
        switch (m_TeamEditState)
        {
            case TeamEditState.Role:
                ShowGo(TrumpPage.gameObject, false);
                ShowGo(RolePage.gameObject, true);
                RolePage.SetModels(m_model.teamRoles, m_TeamShowState);
                break;
            case TeamEditState.Trump:
                ShowGo(RolePage.gameObject, false);
                ShowGo(TrumpPage.gameObject, true);
                TrumpPage.SetModels(m_model.teamTrumps, m_TeamShowState);
                break;
            default:
                Utils.Log("未定义类别");
                break;
        }
        // Computed after the page setup, from the m_model fetched at the top of this method.
        TotalPower.text = "" + GetTotalPower();
    }

    public void SetTeam(int teamIndex)
    {
        this.m_TeamIndex = teamIndex;
    }

    /// <summary>
    /// The tab index is cast straight to TeamEditState. Detail mode is cleared, so a new page
    /// always opens in the plain view.
    /// </summary>
    public void OnTagChanged(int index, GameObject go)
    {
        m_TeamEditState = (TeamEditState)index;
        m_TeamShowState = TeamShowState.None;
        RefreshUI();
    }

    public void OnSubmitName(string teamName)       //决定编辑队伍名
    {
        // An empty entry is rejected by restoring the stored name in the field.
        if (string.IsNullOrEmpty(teamName))
        {
            TeamName.text = m_model.team_name;
            return;
        }
        //队伍名相同不请求
        if (m_model.team_name.CompareTo(teamName) == 0) return;
        TeamRequest.SetTeamName(m_TeamIndex + 1, teamName);
        // The field shows the old stored name again until the model changes and RefreshUI runs.
        TeamName.text = m_model.team_name;
    }

    public void OnShowDetail()
    {
        if (m_TeamShowState != TeamShowState.Detail)
        {
            m_TeamShowState = TeamShowState.Detail;
        }else
        {
            m_TeamShowState = TeamShowState.None;
        }
        RefreshUI();
    }

    public void OpenTrumpAdditionView()
    {
        if (m_model == null) return;
        List<TrumpModel> trumps = m_model.teamTrumps;
        // Trump slots may hold null padding, so only filled slots count. With no trumps, a message
        // is shown and no view opens.
        trumps = trumps.FindAll(m => m != null);
        if(trumps.Count == 0)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200109));
            return;
        }
        Navigation.OpenViewAsync<TeamEditTrumpAdditionView>(false, (ret) =>
        {
            (ret as TeamEditTrumpAdditionView).SetModel(m_model);
        });
    }

    public void OnSort()
    {
        // Auto-sort on the trump page needs at least one role in the team.
        if(m_TeamEditState == TeamEditState.Trump && m_model.teamRoles.Count < 1)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11400001));
            return;
        }
        // The saved pair is reloaded so the sort view opens on this team's choices. m_Element - 1
        // converts it back to the view's zero-based form.
        int index = m_TeamIndex * 2;
        this.m_Element = m_TeamSortStr[index] - '0';
        m_TeamSortType = (TeamSortType)(m_TeamSortStr[index + 1] - '0');
        Navigation.OpenViewAsync<SortView>(false, ret =>
        {
            var view = ret as SortView;
            view.SetViewInfo(SortType.Element, m_Element - 1, (int)m_TeamSortType
                , SortConfirm, SortType.Team);
        });

    }

    /// <summary>
    /// Both digits are written back into this team's pair and saved, then the list for the current
    /// tab is rebuilt. For example, element 2 and sortType 1 become m_Element 3 and the characters
    /// '3' and '1'.
    /// </summary>
    public void SortConfirm(int element, int sortType)
    {
        m_Element = element + 1;
        this.m_TeamSortType = (TeamSortType)sortType;
        int index = m_TeamIndex * 2;
        var temp = m_TeamSortStr.ToCharArray();
        temp[index] = (char)(m_Element + '0');
        temp[index + 1] = (char)(sortType + '0');
        m_TeamSortStr = new string(temp);
        LocalData.SetString(LocalDataType.TeamProperty, m_TeamSortStr);
        switch (m_TeamEditState)
        {
            case TeamEditState.Role:
                SortRoles();
                break;
            case TeamEditState.Trump:
                SortTrumps();
                break;
            default:
                break;
        }
    }
    //阵容自动排序规则,攻-血-速-属性为排序方式
    private void SortRoles()
    {
        // Only roles marked None or Team by CanAutoSortRole are candidates. The list is ordered by
        // the chosen stat, narrowed to m_Element, and its first four fill the team. The current
        // trumps are sent unchanged.
        TeamModel model = TeamModel.GetTeam(m_TeamIndex + 1);
		List<RoleModel> roles = UserModel<RoleModel, RoleConfig>.ListWith(CanAutoSortRole);
        switch (m_TeamSortType)
        {
            case TeamSortType.Atk:
                RoleModel.SortWith(RoleSortType.Atk, -1, roles);
                break;
            case TeamSortType.Hp:
                RoleModel.SortWith(RoleSortType.Hp, -1, roles);
                break;
            case TeamSortType.Spd:
                RoleModel.SortWith(RoleSortType.Speed, -1, roles);
                break;
            case TeamSortType.Attribute:
                RoleModel.SortWith(RoleSortType.Attribute, -1, roles);
                break;
            default:
                break;
        }
        roles = RoleModel.SelectByElement(m_Element, roles);
        int allCount = roles.Count;
        List<RoleModel> newDatas = new List<RoleModel>(4);
        // Fewer than four matches give a shorter list. For example, 2 matches give 2 roles, and
        // the team has no null padding.
        for (int i = 0; i < 4; i++)
        {
            if(i >= allCount)break;
            newDatas.Add(roles[i]);
        }
        TeamRequest.Replace(m_TeamIndex + 1, newDatas, model.teamTrumps);
    }

    private bool CanAutoSortRole(RoleModel model)
    {
        RoleUseFor useFor = RoleStateHelper.GetState(model.config_id);
        return useFor == RoleUseFor.None || useFor == RoleUseFor.Team;
    }

    private void SortTrumps()
    {
        TeamModel model = TeamModel.GetTeam(m_TeamIndex + 1);
        // The source list is copied, so sorting and filtering work on a new list.
        List<TrumpModel> trumps = new List<TrumpModel>(UserModel<TrumpModel, TrumpConfig>.List(true));
        switch (m_TeamSortType)
        {
            case TeamSortType.Atk:
                TrumpModel.SortWith(TrumpSortType.Atk, -1, trumps);
                break;
            case TeamSortType.Hp:
                TrumpModel.SortWith(TrumpSortType.Hp, -1, trumps);
                break;
            case TeamSortType.Spd:
                TrumpModel.SortWith(TrumpSortType.Speed, -1, trumps);
                break;
            case TeamSortType.Attribute:
                TrumpModel.SortWith(TrumpSortType.Attribute, -1, trumps);
                break;
            default:
                break;
        }
        trumps = TrumpModel.SelectByElement(m_Element, trumps);
        List<TrumpModel> newDatas = new List<TrumpModel>(10);
        int tsize = trumps.Count;
        // When nothing matches the element, an alert shows and no request is sent, so the team
        // keeps its trumps.
        if (tsize < 1)
        {
            AlertHelper.Open(TextConfig.Tr(10200048), null);
            return;
        }
        // Capacity is 10 from the constructor, so exactly ten slots are sent, with nulls after the
        // matches. For example, 3 matches give 3 trumps and 7 nulls.
        for (int i = 0; i < newDatas.Capacity; i++)
        {
            newDatas.Add(i < tsize ? trumps[i] : null);
        }
        TeamRequest.Replace(m_TeamIndex + 1, model.teamRoles, newDatas);
    }

    public void OnLastTeam()
    {
        m_TeamIndex--;
        RefreshUI();
    }

    public void OnNextTeam()
    {
        m_TeamIndex++;
        RefreshUI();
    }

    public void OnSetMaster()
    {
        // Nothing happens when this team is already the main team.
        if (m_TeamIndex + 1 == PlayerModel.main_team_id)
        {
            return;
        }
        if (TeamModel.GetTeam(m_TeamIndex + 1).CanSetMaster())
        {
            AudioPlayer.PlayUIClick("Sound/ui/effect001");
            TeamRequest.SetMainTeam(m_TeamIndex + 1, 1);
        }
        else
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200003));
        }

    }

    /// <summary>
    /// The slot index is stored before the selection view opens, because the callback receives only
    /// the chosen role.
    /// </summary>
    public void OnClickTeamRoleIcon(object o)
    {
        var icon = (TeamRoleIcon)o;
        _selectRoleIndex = icon.Index;

        Navigation.OpenViewAsync<RoleSelectView>(false, (ret) =>
        {
            var view = ret as RoleSelectView;
            view.RemoveRole = icon.Model;
            view.SetCallBack(OnTeamRoleChoose, ChooseRoleFor.Team);
        });
    }


    public void OnTeamRoleChoose(RoleModel model)
    {
        // Roles in the user's roleEffectlist are refused with a message.
        if (TownModel.User.roleEffectlist.Contains(model))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10102008));
            return;
        }
        SetTeamRole(model);
    }

    /// <summary>
    /// Builds the new role list from a copy of the team's roles and sends it, along with the
    /// unchanged trumps.
    /// </summary>
    private void SetTeamRole(RoleModel role)
    {
        var team = TeamModel.GetTeam(m_TeamIndex + 1);
        var newRoles = new List<RoleModel>(team.teamRoles);
        int index = newRoles.IndexOf(role);
        // Choosing the role that already sits in the clicked slot clears that slot. With [A,B,C]
        // and slot 0, choosing A gives [B,C].
        if (index == _selectRoleIndex)
        {
            role = null;
        }

        if (role == null)
        {
            newRoles.RemoveAt(_selectRoleIndex);
        }
        else
        {
            if (newRoles.Contains(role))
            {
                // A role already in the team swaps places with the role in the clicked slot. With
                // [A,B,C] and slot 0, choosing C gives [C,B,A]. If the slot lies past the end, the
                // list is sent unchanged.
                if (newRoles.Count > _selectRoleIndex)
                {
                    int repIndex = team.teamRoles.IndexOf(role);
                    newRoles[_selectRoleIndex] = role;
                    newRoles[repIndex] = team.teamRoles[_selectRoleIndex];
                }
            }
            else
            {
                // A new role replaces the slot's occupant, or is appended when the slot lies past
                // the current count.
                if (newRoles.Count > _selectRoleIndex)
                {
                    newRoles[_selectRoleIndex] = role;
                }
                else
                {
                    newRoles.Add(role);
                }
            }
        }
        TeamRequest.Replace(team.team_id,newRoles, team.teamTrumps);
    }

    public int GetTotalPower()
    {
        // Roles are summed directly, while trumps skip null slots, since the trump list keeps
        // empty fixed positions.
        int tp = 0;
        foreach (var role in m_model.teamRoles)
        {
            tp += role.TotalPower;
        }
        foreach (var trump in m_model.teamTrumps)
        {
            if (trump != null)
            {
                tp += trump.TotalPower;
            }
        }
        return tp;
    }

    public void OnLongTouchTeamRoleIcon(object o)
    {
        var icon = (TeamRoleIcon)o;
        var teamModel = TeamModel.GetTeam(m_TeamIndex + 1);
        // The role list has no empty slots, so an index past its count is an empty icon and opens
        // nothing.
        if (teamModel.teamRoles.Count > icon.Index)
        {
            Navigation.OpenViewAsync<RoleInfoView>(true, (ret) =>
            {
                var view = ret as RoleInfoView;
                view.SetModelID(teamModel.teamRoles[icon.Index], null);
            });
        }
    }

    public void OnClickTeamTrumpIcon(object o)
    {
        // Trumps cannot be assigned while the team has no roles.
        if(m_TeamEditState == TeamEditState.Trump && m_model.teamRoles.Count < 1)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11400001));
            return;
        }
        TeamTrumpIcon trumpIcon = o as TeamTrumpIcon;
        // The target team and slot are set as shared state before TrumpListView opens; that view
        // is not given them directly.
        TrumpModel.TrumpFor = TrumpChooseFrom.Team;
        TeamModel.SetTeamAndIndex(m_TeamIndex + 1, trumpIcon.Index);
        Navigation.OpenViewAsync<TrumpListView>(true, null);
    }

    public void OnLongTouchTeamTrumpIcon(object o)
    {
        var icon = o as TeamTrumpIcon;
        var teamModel = TeamModel.GetTeam(m_TeamIndex + 1);
        // The trump list keeps null placeholders, so an empty slot is detected by its null value
        // instead of by the count.
        if (teamModel.teamTrumps[icon.Index] != null)
        {
            Navigation.OpenViewAsync<TrumpInfoView>(true, (ret) =>
           {
               var view = ret as TrumpInfoView;
               view.SetModel(teamModel.teamTrumps[icon.Index].id,null);
           });

        }
    }

    public void OnClickTeamMasterTrump(object o)
    {
        OnClickTeamTrumpIcon(o);
    }

    public void OnLongTouchTeamMasterTrump(object o)
    {
        OnLongTouchTeamTrumpIcon(o);
    }

    public void ChooseRolePage()
    {

    }

    public void ChooseTrumpPage()
    {
    }

    /// <summary>
    /// These three handlers only redraw, picking up the latest team data.
    /// </summary>
    public void __Team_TiggerMainTeam()
    {
        RefreshUI();
    }

    public void __Team_SetTeamName()
    {
        RefreshUI();
    }

    public void __Team_SetTeam()
    {
        RefreshUI();
    }

    protected override void OnDestroy()
    {
        CancelInvoke();
        base.OnDestroy();
    }

    //队伍里排序的方式
    private enum TeamSortType
    {
        Atk, Hp, Spd, Attribute
    }

}
