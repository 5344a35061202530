/// <summary>
/// 卡牌图标所在列表
/// </summary>
public enum TrumpTag
{
    Trump,
    Broken,
    Sell,
    Helper,
}
