/// <summary>
/// 道具格子: 仓库中持有的道具, 或一项奖励
/// </summary>
public class ItemIcon : ItemIconNew
{
	public void SetHouseModel(ItemModel model)
	{
		SetModel(model);
	}

	public void SetReward(CRUnit unit)
	{
		SetCrUnit(unit);
	}
}
