/// <summary>
/// 玩家初始化数据
/// </summary>
public class InitialDataConfig : ConfigModel<InitialDataConfig>
{
    public int id;
    /// <summary>
    /// Reward granted as a player's initial data; the row defines no methods.
    /// </summary>
    public Reward Reward;
    public string tro;
}
