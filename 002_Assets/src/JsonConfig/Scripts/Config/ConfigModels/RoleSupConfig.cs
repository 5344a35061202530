using LitJson;

public class RoleSupConfig : ConfigModel<RoleSupConfig>
{
    /// <summary>
    /// 角色等级（1-99）
    /// </summary>
    public int level_id;

    /// <summary>
    /// 强化所需经验
    /// </summary>
    public int exp;

}
