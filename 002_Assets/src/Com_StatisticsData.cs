/// <summary>
/// 战斗统计：输出、承伤、治疗
/// </summary>
public class Com_StatisticsData
{
    public int attack;
    public int hurt;
    public int heal;
}
