using LitJson;

/// <summary>
/// Boss 活动关卡
/// </summary>
public class BossEventConfig : ConfigModel<BossEventConfig>
{
    public int id;
    public JsonData enemy_id;       //每波的敌人
    public Reward RewardShow;       //奖励展示
}
