/*
 * Holds a user's id, name, level and helper card, filled either from a server JSON message or from
 * the local player's state. One cached static instance stands for the local player:
 * GetFromPlayerModel creates it once and refreshes its other fields on every call. ClearPlayer
 * drops that instance, so the next call rebuilds it with the current user id.
 */
using System;
using LitJson;
using UnityEngine;

public class UserStruct
{
    private static UserStruct Player;
    public Int64 uid;

    public Int32 helper_id;

    public Int32 star;

    public String name;

    public Int32 level;

    public void UpdateInfoForMessage(JsonData data)
    {
        if (data == null)
        {
            return;
        }
        uid = data["user_id"].ToLong();
        name = data["nickname"].ToString();
        level = data["level"].ToInt();
        var helper = data["helper_id"];
        // "helper_id" is a nested object, and its role_id and star fill two separate fields.
        helper_id = helper["role_id"].ToInt();
        star = helper["star"].ToInt();
    }

    public SpriteInfo GetIcon()
    {
        // The local player's own icon comes from RoleModel, while other users' icons come from
        // SkinConfig.
        if (uid == PlayerModel.user_id)
        {
            return RoleModel.Get(PlayerModel.helper_id).GetIcon();
        }
        return SkinConfig.Get(helper_id).GetIcon(star);
    }

    public static UserStruct GetFromPlayerModel()
    {
        if (Player == null)
        {
            Player = new UserStruct();
            // uid is set only when the instance is created, so after a user change it stays stale
            // until ClearPlayer runs.
            Player.uid = PlayerModel.user_id;
        }

        RoleModel rm = RoleModel.Get(PlayerModel.helper_id);
        Player.helper_id = rm.skin.skin_id;
        Player.name = PlayerModel.nickname;
        Player.star = rm.star;
        return Player;
    }

    public static void ClearPlayer()
    {
        Player = null;
    }
}
