/*
 * Sends role requests through the inherited Post and applies the server's replies: strengthen,
 * evolve, nickname, item feeding, skin and breakthrough. Strengthen, evolve, item-feeding and
 * breakthrough calls store the target role in the static _model. Strengthen and evolve write
 * before values into the shared Infos array, and item feeding writes them into TakeItemTips. The
 * matching response handlers refresh roles from the returned user_role list, then read _model to
 * fill in the after values. Each new request overwrites these shared statics.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 角色 武将操作
/// </summary>
public class RoleRequest : Request
{
    /// <summary>
    /// Role of the latest strengthen, evolve, take-item or breakthrough call; response handlers
    /// read it after the roles have been refreshed.
    /// </summary>
    public static RoleModel _model;
    public static ItemModel ItemForRole = null;

    /// <summary>
    /// 强化武将
    /// </summary>
    /// <param name="model"></param>
    public static void RoleStrength(RoleModel model, int soul, int exp)
    {
        _model = model;
        // Kept for RoleStrengthRes, which scales it by a bonus factor into Infos[0].
        Exp = exp;
        PostData data = new PostData();
        data.Add("role_id", model.id);
        data.Add("soul", soul.ToString());
        // The before values go in the odd-numbered slots and slot 0 (name, level, HP, attack,
        // speed at 0, 1, 3, 5, 7); the response fills slots 2, 4, 6 and 8.
        Infos[0] = _model.Config.role_name;
        Infos[1] = _model.level.ToString();
        Infos[3] = _model.hp.ToString();
        Infos[5] = _model.attack.ToString();
        Infos[7] = _model.speed.ToString();

        Post("Role/Strengthen", data, RoleStrengthRes);
    }

    public static string[] Infos = new string[9];//武将名字 等级 强化后等级 HP 强化后HP 攻击 强化后攻击 速度 强化后速度
    public static int StrengthenTipLevel = 1;
    public static int Exp = 0;
    private static void RoleStrengthRes(JsonData json)
    {
        UserModel<RoleModel, RoleConfig>.UpdateFromJsonList(json["user_role"]);
        Infos[2] = _model.level.ToString();
        Infos[4] = _model.hp.ToString();
        Infos[6] = _model.attack.ToString();
        Infos[8] = _model.speed.ToString();
        // The server's success value picks the tier passed to GetStarRarity and is kept for the
        // tip.
        StrengthenTipLevel = json["success"].ToInt();
        // After this line, slot 0 holds Exp times the factor, rounded up, in place of the name;
        // for example, Exp 100 with a factor of 1.25 gives 125.
        Infos[0] = Mathf.CeilToInt((Exp * ExtraType.GetStarRarity(ConfigModel<GameConfigConfig>.User.EffectRoleSup, 1, StrengthenTipLevel))).ToString();
    }

    /// <summary>
    /// 武将进化
    /// </summary>
    /// <param name="model"></param>
    public static void RoleEvolution(RoleModel model)
    {
        _model = model;
        PostData data = new PostData();
        data.Add("role_id", model.id);
        // Slot 0 is the name plus a translated suffix and slot 1 the max level before evolving;
        // the response puts the new max level in slot 2.
        Infos[0] = model.Config.role_name + TextConfig.Tr(11504001);
        Infos[1] = model.max_level.ToString();
        Post("Role/Evolution", data, RoleEvolutionRes);
    }

    private static void RoleEvolutionRes(JsonData data)
    {
        UserModel<RoleModel, RoleConfig>.UpdateFromJsonList(data["user_role"]);
        Infos[2] = _model.max_level.ToString();
    }

    /// <summary>
    /// 设置武将昵称
    /// </summary>
    /// <param name="nickname"></param>
    /// <param name="role"></param>
    public static void SetRoleNickName(string nickname, RoleModel role)
    {
        PostData pd = new PostData();
        pd.Add("role_id", role.id);
        pd.Add("nickname", nickname);
        Post("Role/SetNickname", pd, (json) =>
        {
            // The local nickname changes only in the response handler.
            role.nickname = nickname;
        });
    }

    public static string[] TakeItemTips = new string[4];//武将名字 经验/1亲密度/0心情 经验加成保障

    /// <summary>
    /// 武将拿道具提升心情/亲密度
    /// </summary>
    /// <param name="item"></param>
    public static void TakeItem(RoleModel role, ItemModel item)
    {
        _model = role;
        ItemForRole = item;
        // Item type 2 shows love and any other type shows mood; TakeItemRes makes the same choice
        // for slot 3.
        if (item.Config.item_type == 2)
        {
            TakeItemTips[0] = TextConfig.Tr(11504002);
            TakeItemTips[1] = role.Config.role_name + TextConfig.Tr(11504003);
            TakeItemTips[2] = role.love.ToString();
        }
        else
        {
            TakeItemTips[0] = TextConfig.Tr(11504004);
            TakeItemTips[1] = role.Config.role_name + TextConfig.Tr(11200002);
            TakeItemTips[2] = role.mood.ToString();
        }
        PostData data = new PostData();
        data.Add("role_id", role.id);
        data.Add("item_id", item.id);
        Post("Role/TakeItem", data, TakeItemRes);
    }

    private static void TakeItemRes(JsonData res)
    {
        // An array response skips both the role refresh and the feed record, so slot 3 shows
        // whatever _model holds without a refresh.
        if (!res.IsArray)
        {
            JsonData tmp1 = res["user_role"];
            if (tmp1 != null)
            {
                UserModel<RoleModel, RoleConfig>.UpdateFromJsonList(tmp1);
            }
        }

        if (ItemForRole.Config.item_type == 2)
        {
            TakeItemTips[3] = _model.love.ToString();
        }
        else
        {
            TakeItemTips[3] = _model.mood.ToString();
        }
        if (!res.IsArray)
        {
            // Records the role's config id, the item's config id and the server's feel value.
            FeedRecordModel.AddRecord(_model.config_id, ItemForRole.config_id, res["feel"].ToInt());
        }
    }

    /// <summary>
    /// 设置新皮肤
    /// </summary>
    /// <param name="skin"></param>
    /// <param name="skin_star"></param>
    public static void SetSkin(SkinConfig skin, int skin_star, RoleModel role)
    {
        PostData data = new PostData();
        data.Add("role_id", role.id);
        data.Add("skin_id", skin.skin_id.ToString());
        data.Add("skin_star", skin_star.ToString());
        Post("Role/SetSkin", data, (json) =>
        {
            // Star and skin are set on the role only in the response handler.
            role.skin_star = skin_star;
            role.skin = skin;
        });
    }

    /// <summary>
    /// 突破
    /// </summary>
    /// <param name="model"></param>
    public static void BrokeThrough(RoleModel model)
    {
        _model = model;
        PostData data = new PostData();
        data.Add("role_id", model.id);
        Post("Role/Broke", data, (json) =>
        {
            UserModel<RoleModel, RoleConfig>.UpdateFromJsonList(json["user_role"]);
        });
    }
}
