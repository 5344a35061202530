/// <summary>
/// 战斗对话（BattleTalkConfig.type）的触发时机
/// </summary>
public enum Talk_TriggerType
{
    // 波次战斗开始
    Begin = 1,
    // 波次结束
    WaveEnd = 2,
    // 战斗结算
    Result = 3,
}
