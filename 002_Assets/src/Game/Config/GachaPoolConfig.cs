/// <summary>
/// One weighted gacha pool entry: pool, rarity, draw weight and reward.
/// </summary>
public class GachaPoolConfig : ConfigModel<GachaPoolConfig>
{
    public int id;
    public int pool_id;
    public int rarity;        //属性稀有度
    public int weight;        //抽中权重
    public Reward Reward;     //物品奖励
}
