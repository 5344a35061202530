/// <summary>
/// 奖励类型，名字与服务器奖励字段相同
/// </summary>
public enum RewardType
{
    /// <summary>
    /// Declared order gives ap the value 0 through rolecoin 13.
    /// </summary>
    ap,
    gold,
    faith,
    soul,
    item,
    mat,
    role,
    trump,
    memory,
    skin,
    exp,
    role_exp,
    friendly,
    rolecoin,
}
