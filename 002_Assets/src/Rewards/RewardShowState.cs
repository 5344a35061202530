/// <summary>
/// 奖励展示状态
/// </summary>
public enum RewardShowState
{
    None,
}
