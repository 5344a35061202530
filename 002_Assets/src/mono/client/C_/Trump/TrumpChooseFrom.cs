/// <summary>
/// 打开卡牌列表选卡的来源
/// </summary>
public enum TrumpChooseFrom
{
    None,
    Team,
    PlayerElementTrump,
    PlayerMainElementTrump,
}
