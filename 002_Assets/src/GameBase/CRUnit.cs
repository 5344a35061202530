/// <summary>
/// 消耗或奖励的一项：类型、ID、数量
/// </summary>
public class CRUnit
{
    public enum Type
    {
        gold = 1,
        faith,
        faith_free,
        soul,
        ap,
        exp,
        role_exp,
        friendly,
        rolecoin,
        item,
        item_cr,
        role,
        trump,
        skin,
        memory,
    }

    public Type type;
    public int id;
    public int num;
}
