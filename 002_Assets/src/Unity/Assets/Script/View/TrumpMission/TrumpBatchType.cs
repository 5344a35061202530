/// <summary>
/// 卡牌批量操作类型
/// </summary>
public enum TrumpBatchType
{
	Sell,
	Broken,
}
