/*
 * Table cell that shows a role's icon and name from its RoleConfig. It marks the role as not owned
 * when the player has no RoleModel for that role id.
 */
using UnityEngine;

/// <summary>
/// 回忆相关角色的头像
/// </summary>
public class MemoryRoleIcon : TableViewCell
{
    public UIImage Icon;
    public UIText Name;
    public GameObject NotOwned;

    public void SetRole(RoleConfig config)
    {
        var model = UserModel<RoleModel, RoleConfig>.Get(config.role_id.ToString());
        // Unowned roles use star 0 to pick the default icon.
        Icon.spriteInfo = config.GetDefaultIcon(model != null ? model.star : 0);
        if (Name != null)
        {
            Name.text = config.role_name;
        }
        NotOwned.SetActiveEx(model == null);
    }
}
