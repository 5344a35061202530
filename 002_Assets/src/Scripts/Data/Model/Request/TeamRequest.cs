/*
 * Sends team edits to the server and mirrors the accepted changes into TeamModel and the role
 * state. Replace, SetTeamName and SetMainTeam store the target team in the shared _model before
 * posting. Their reply callbacks write through that field rather than through a local copy.
 * UnloadRole instead rebuilds team info from the reply's user_team.
 */
using LitJson;
using System.Collections.Generic;

/// <summary>
/// 队伍
/// </summary>
public class TeamRequest : Request
{
    private static TeamModel _model;

    public static List<string> PropertyChanged;

    public static void Replace(int team_id, List<RoleModel> role_ids, List<TrumpModel> trump_uuids)
    {
        _model = TeamModel.GetTeam(team_id);
        PostData data = new PostData();
        data.Add("team_id", team_id.ToString());

        // Role ids are sent as an object with keys 0 to 3, and slots past the list's end get "0".
        // For example, two roles give {"0":a,"1":b,"2":"0","3":"0"}, and any roles after the
        // fourth are not sent.
        JsonData ridsJson = new JsonData();
        ridsJson.SetJsonType(JsonType.Object);
        int n = role_ids.Count;
        for (int i = 0; i < 4; i++)
        {
            if (n > i)
            {
                ridsJson[i.ToString()] = role_ids[i].id;
            }
            else
            {
                ridsJson[i.ToString()] = "0";
            }
        }
        data.Add("role_ids", ridsJson.ToJson());
        JsonData tidsJson = new JsonData();
        tidsJson.SetJsonType(JsonType.Object);
        // Trump slots 0 to 9 are read by index, so trump_uuids needs at least 10 entries; null
        // entries are sent as "0".
        for (int i = 0; i < 10; i++)
        {
            TrumpModel trump = trump_uuids[i];
            if (trump == null)
            {
                tidsJson[i.ToString()] = "0";
            }
            else
            {
                tidsJson[i.ToString()] = trump.id;
            }
        }
        data.Add("trump_uuids", tidsJson.ToJson());

        Post("Team/SetTeam", data, ret =>
        {
            List<RoleModel> old_role_ids = _model.teamRoles;
            // Roles are checked before teamRoles is replaced, so only roles for which RoleInTeam
            // is false gain the Team state. After the swap, old roles that RoleInTeam no longer
            // finds lose their state.
            for (int i = 0, n1 = role_ids.Count; i < n1; i++)
            {
                if (!TeamModel.RoleInTeam(role_ids[i]))
                {//新加入的武将状态改为军团
                    RoleStateHelper.AddState(role_ids[i].config_id, RoleUseFor.Team);
                }
            }
            _model.teamRoles = role_ids;
            foreach (RoleModel rm in old_role_ids)
            {
                if (!TeamModel.RoleInTeam(rm))
                {
                    RoleStateHelper.RemoveState(rm.config_id);
                }
            }
            _model.teamTrumps = trump_uuids;
        });
    }

    public static void SetTeamName(int team_id, string team_name)
    {
        _model = TeamModel.GetTeam(team_id);
        PostData data = new PostData();
        data.Add("team_id", team_id.ToString());
        data.Add("team_name", team_name);
        Post("Team/SetTeamName", data, (o) =>
        {
            _model.team_name = team_name;
        });

    }

    /// <summary>
    /// 设置常用部队
    /// </summary>
    /// <param name="team_id"></param>
    /// <param name="is_main"></param>
    public static void SetMainTeam(int team_id, int is_main)
    {
        _model = TeamModel.GetTeam(team_id);
        PostData data = new PostData();
        data.Add("team_id", team_id.ToString());
        data.Add("is_main", is_main.ToString());
        Post("Team/TiggerMainTeam", data, (o) =>
        {
            // main_team_id becomes team_id whatever is_main was sent.
            PlayerModel.main_team_id = team_id; ;
        });

    }

    /// <summary>
    /// 下阵
    /// </summary>
    /// <param name="role_id"></param>
    public static void UnloadRole(string role_id)
    {
        PostData pd = new PostData();
        pd.Add("role_id", role_id);
        Post("Team/UnloadRole", pd, (o) =>
        {
            TeamModel.ParserTeamInfo(o["user_team"]);
        });
    }
}
