/*
 * Keeps each role's usage state on the role models fetched from UserModel by role id string. It
 * loads that state from JSON, reads it, tests for team membership, sets it and clears it to None.
 */
using LitJson;

public class RoleStateHelper {

    /// <summary>
    /// Null or array data is ignored. Each object key is parsed as a role id, and its "location"
    /// field is cast to RoleUseFor.
    /// </summary>
    public static void LoadFromjson(JsonData data) {
        if (data == null || data.IsArray) return;
        foreach (var item in data.ToObject()) {
            UserModel<RoleModel, RoleConfig>.Get(item.Key.ToInt().ToString()).ChangeRoleUseFor((RoleUseFor)item.Value["location"].ToInt());
        }
    }

    public static RoleUseFor GetState(int role_id) {
        return UserModel<RoleModel, RoleConfig>.Get(role_id.ToString()).usedFor;
    }

    public static bool InTeam(int role_id) {
        return GetState(role_id) == RoleUseFor.Team;
    }

    public static void RemoveState(int role_id) {
        UserModel<RoleModel, RoleConfig>.Get(role_id.ToString()).ChangeRoleUseFor(RoleUseFor.None);
    }

    public static void AddState(int role_id, RoleUseFor state) {
        UserModel<RoleModel, RoleConfig>.Get(role_id.ToString()).ChangeRoleUseFor(state);
    }
}
