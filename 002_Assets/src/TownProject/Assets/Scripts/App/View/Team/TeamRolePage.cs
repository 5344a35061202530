/*
 * Gives each role slot its index and model; slots past the end of the list get null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 编队界面的角色页
/// </summary>
public class TeamRolePage : MonoBehaviour
{
    public TeamRoleIcon[] Roles;

    public void SetModels(List<RoleModel> models, TeamShowState teamShowState)
    {
        for (int i = 0; i < Roles.Length; i++)
        {
            Roles[i].Index = i;
            // Slots without a model are passed null and show as empty.
            Roles[i].SetTeamRole(i < models.Count ? models[i] : null, teamShowState);
        }
    }
}
