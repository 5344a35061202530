/*
 * Keeps the player's battle teams in a static table keyed by team id, each with a compact list of
 * roles and a fixed row of ten trump slots. Init creates five teams. ParserTeamInfo later resets
 * each team named in server JSON and refills it through Update. SetTeamAndIndex records which team
 * and slot are being edited. SetTeamTrump, GetReplaceTrump, IsReplacingTrump and GetReplaceRole
 * all read that selection.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;
	/// <summary>
	/// 上阵队伍
	/// </summary>
public class TeamModel
{
    public static Dictionary<int, TeamModel> _teams = new Dictionary<int, TeamModel>(5);
	public int team_id;
	public List<RoleModel> teamRoles;
	public List<TrumpModel> teamTrumps;
	public bool is_main;
	public string team_name;
	public string MasterTrumpuuid;
	public int role_num;
	public int trump_num;
	public string updatetime;
	/// <summary>
	/// False until the first Reset, which adds the ten null trump slots. Later resets only
	/// overwrite those slots.
	/// </summary>
	private bool isFirstReset;
	public static int EditingTeamId;
	public static int PlaceIndex;

	public TeamModel(int teamID)
	{
		team_id = teamID;
		teamRoles = new List<RoleModel>(4);
		teamTrumps = new List<TrumpModel>(10);
		team_name = TextConfig.Tr(11400002, teamID);
		// The constructor registers itself, so creating a team also replaces any earlier entry
		// with the same id.
		_teams[teamID] = this;
		Reset();
	}

	public static void Init()
	{
		//初始化5支队伍
		for (int i = 0; i < 5; i++)
		{
			new TeamModel(i + 1);
		}
	}

	public static int GetRoleNum(int teamID)
	{
		var team = _teams[teamID];
		int result = 0;
		foreach (RoleModel item in team.teamRoles)
		{
			if (item != null)
			{
				result++;
			}
		}
		return result;
	}

	public static int GetTrumpNum(int teamID)
	{
		var team = _teams[teamID];
		int result = 0;
		foreach (TrumpModel item in team.teamTrumps)
		{
			if (item != null)
			{
				result++;
			}
		}
		return result;
	}

	private void Reset()
	{
		teamRoles.Clear();
		// Capacity is 10 from the constructor, so this always covers exactly ten trump slots.
		for (int i = 0, length = teamTrumps.Capacity; i < length; i++)
		{
			if (!isFirstReset)
			{
				teamTrumps.Add(null);
			}
			else
			{
				teamTrumps[i] = null;
			}
		}
		isFirstReset = true;
	}

	public static void ParserTeamInfo(JsonData jd)
	{
		//jd is  {[{team},{team},{team}]}
		if (jd == null)
		{
			return;
		}

        IList<JsonData> currentTeamDatas = jd.ToArray();
        foreach (JsonData itemData in currentTeamDatas)
        {
			if (itemData == null)
			{
				continue;
			}

            int teamId = itemData["team_id"].ToInt();
            TeamModel team;
            if (!_teams.TryGetValue(teamId, out team))
            {
                team = new TeamModel(teamId);
                _teams[teamId] = team;
            }

			string teamName = itemData["team_name"].ToString();
            if (!string.IsNullOrEmpty(teamName))
            {
                team.team_name = teamName;
            }

			// Reset must come first because Update appends roles instead of overwriting them.
			team.Reset();
			team.Update(itemData);
        }
	}

	public void Update(JsonData data)
	{
		//4个武将
		JsonData roleArray = data["role_ids"];
		// Up to four role ids are read. Ids that resolve to no role are skipped, so later roles
		// shift down and teamRoles never holds nulls.
		for (int i = 0; i < 4; i++)
		{
			string roleID = roleArray[i].ToString();

			RoleModel role = UserModel<RoleModel, RoleConfig>.Get(roleID); 

			if (role!=null)
	        {
	            teamRoles.Add(role);
	        }
		}

		roleArray = data["trump_uuids"];
		// Slots are read by string keys "0" to "9". A key that yields null leaves the slot null
		// from Reset.
		roleArray.SetJsonType(JsonType.Object);
		for (int i = 0; i < teamTrumps.Capacity; i++)
		{
			JsonData jsondata = roleArray[i.ToString()];
			if (jsondata != null)
			{
				teamTrumps[i] = UserModel<TrumpModel, TrumpConfig>.Get(jsondata.ToString());
			}
		}

		// The optional fields are stored only when their lookup yields non-null.
		roleArray = data["role_num"];
		if (roleArray != null)
		{
			role_num = data["role_num"].ToInt();
		}

		roleArray = data["trump_num"];
		if (roleArray != null)
		{
			trump_num = data["trump_num"].ToInt();
		}

		roleArray = data["updatetime"];
		if (roleArray != null)
		{
			updatetime = data["updatetime"].ToString();
		}
	}

	/// <summary>
	/// 获取队伍总战力
	/// </summary>
	/// <returns></returns>
	public int GetTotalPower()
	{
		int result = 0;
		// No null check is needed here, because teamRoles never holds nulls.
		foreach (var tempRole in teamRoles)
		{
            result += tempRole.TotalPower;
		}

		foreach (var tempTrump in teamTrumps)
		{
            if (tempTrump != null)
            {
                result += tempTrump.TotalPower;
            }
		}
		return result;
	}

	public static RoleModel GetMainTeamFirstRole()
	{
		int id = PlayerModel.main_team_id;
		TeamModel team = GetTeam(id);
		if (team.teamRoles.Count>0)
		{
			return team.teamRoles[0];
		}

		return null;
	}

	/// <summary>
	/// 检查武将是否已经上阵。
	/// </summary>
	/// <param name="role"></param>
	/// <returns></returns>
	public static bool RoleInTeam(RoleModel role)
	{
		if (role == null) return false;
		foreach (var team in _teams.Values)
		{
			if(team!=null)
			{
				if (team.teamRoles.Contains(role))
				{
				    return true;
				}
		    }
		}
		return false;
	}

	/// <summary>
	/// 检查武将是否已经上阵并返回该武将所在队伍的最小武将数,如果不返回最小武将数请用另一个参数重载函数。
	/// </summary>
	/// <param name="role"></param>
	/// <param name="minRoleCount">返回武将所在队伍的最小武将数</param>
	/// <returns></returns>
	public static bool RoleInTeam(RoleModel role, out int minRoleCount)
	{
		minRoleCount = 0;
		if (role == null) return false;
		bool ret = false;
		foreach (var team in _teams.Values)
		{
			if(team!=null)
			{
				if (team.teamRoles.Contains(role))
				{
					// Keeps the smallest team size among teams containing the role. For example,
					// teams of 3 and 2 give 2. The value stays 0 when the role is in no team.
					if (minRoleCount == 0 || minRoleCount > team.teamRoles.Count)
					{
						minRoleCount = team.teamRoles.Count;
					}
					ret = true;

					// No team containing the role can be smaller than 1, so the search stops
					// early.
					if(minRoleCount == 1){
						break;
					}

				}
		    }
		}
		return ret;
    }

	/// <summary>
	/// 检查宝物是否已经上阵。
	/// </summary>
	/// <param name="trump"></param>
	/// <returns></returns>
	public static bool TrumpInTeam(TrumpModel trump)
	{
		foreach (TeamModel team in _teams.Values)
		{
			if(team!=null)
			{
				if (team.teamTrumps.Contains(trump))
				{
				    return true;
				}
			}
		}
		return false;
	}

	public static bool RoleInTeam(RoleModel role, int teamid)
	{
		if (role == null) return false;
		var team = _teams[teamid];
		if (team.teamRoles.Contains(role))
		{
			return true;
		}
		return false;
	}

	public static bool TrumpInTeam(TrumpModel trump, int teamid)
	{
		if (trump == null) return false;
		TeamModel team = _teams[teamid];
		if (team.teamTrumps.Contains(trump))
		{
			return true;
		}
		return false;
	}

	public static int GetTeamCount()
	{
		return _teams.Count;
	}

	public static TeamModel GetTeam(int teamid)
	{
		if (_teams.ContainsKey(teamid))
        {
            return _teams[teamid];
        }            
        else
            return null;
	}

	public static int GetRoleCountInTeam(int teamid)
	{
		return _teams[teamid].teamRoles.Count;
	}

	public static int GetRoleCountInFirst(int teamid)
	{
		return _teams[teamid].GetRoleCountInFirst();
	}

	public int GetRoleCountInFirst()
	{
		return teamRoles.Count;
	}

	public bool CanSetMaster()
	{
		return teamRoles.Count > 0;
	}
	/// <summary>
	/// 	更改被编辑的队伍
	/// </summary>
	/// <param name="team_id"></param>
	public static void SetTeamAndIndex(int team_id ,int index)
	{
		EditingTeamId = team_id;
		PlaceIndex = index;
	}

	/// <summary>
	/// 把操作的宝物换为参数
	/// </summary>
	/// <param name="trump"></param>
	public static void SetTeamTrump(TrumpModel trump)
	{
		TeamModel team = GetTeam(EditingTeamId);
		// The swap is done on a copy, so team.teamTrumps itself is unchanged here. Only the copy
		// is passed to TeamRequest.Replace.
		List<TrumpModel> trumps = new List<TrumpModel>(team.teamTrumps);
		if (trump == null)
		{
			trumps[PlaceIndex] = null;
		}
		else
		{
			// If the trump already occupies another slot, the two slots swap. With the trump in
			// slot 3 and PlaceIndex 1, slot 3 gets slot 1's old trump and slot 1 gets the trump.
			int originalIndex = trumps.IndexOf(trump);
			if (originalIndex != -1)
			{
				trumps[originalIndex] = trumps[PlaceIndex];
				trumps[PlaceIndex] = trump;
			}else{
				trumps[PlaceIndex] = trump;
			}
		}

		TeamRequest.Replace(team.team_id, team.teamRoles, trumps);
	}

	public static TrumpModel GetReplaceTrump()
	{
		// No bounds check is needed while PlaceIndex is 0 to 9, since there are always ten trump
		// slots.
		return _teams[EditingTeamId].teamTrumps[PlaceIndex];
	}

	public static void SetTeamRole(RoleModel role)
	{

	}

	/// <summary>
	/// 正在用该宝物对阵列的某个位置进行替换。
	/// </summary>
	/// <param name="trump"></param>
	/// <returns></returns>
	public static bool IsReplacingTrump(TrumpModel trump)
	{
		return _teams[EditingTeamId].teamTrumps[PlaceIndex] == trump;
	}

	public static RoleModel GetReplaceRole()
	{
		TeamModel team = _teams[EditingTeamId];
		// Roles are stored compactly, so the list can be shorter than the selected position.
		if(team.teamRoles.Count > PlaceIndex)
			return team.teamRoles[PlaceIndex];
		return null;
	}
}
