using LitJson;

public class StoreConfig : ConfigModel<StoreConfig>
{
	/// <summary>
	/// 商品ID
	/// </summary>
	public int goods_id;
	/// <summary>
	/// 所属分类ID
	/// </summary>
	public int cate_id;
	/// <summary>
	/// 所属父分类ID
	/// </summary>
	public int parent_cate_id;
	/// <summary>
	/// 商品排序
	/// </summary>
	public int sort;
	/// <summary>
	/// 商品名称
	/// </summary>
	public string goods_name;
	/// <summary>
	/// 商品详情
	/// </summary>
	public string description;
	/// <summary>
	/// 获得奖励
	/// </summary>
	public Reward Reward;
	/// <summary>
	/// 商品价格
	/// </summary>
	public Cost Cost;
	/// <summary>
	/// 商品库存
	/// </summary>
	public int stock;
	/// <summary>
	/// 商品库存刷新类型 0-不需要刷新  1-按小时循环刷新 2-按天循环刷新 3-按周循环刷新 4-按月循环刷新
	/// </summary>
	public int stock_refresh_type;
	/// <summary>
	/// 商品状态 1-上架 2-下架
	/// </summary>
	public int enabled;

    public SpriteInfo GetIcon()
    {
        return Reward.Unit.GetIcon();
    }

	public SpriteInfo GetElementIcon()
	{
		return Reward.Unit.GetElementIcon();
	}

    public SpriteInfo GetCoinIcon()
    {
        return Cost.Unit.GetSmallIcon();
    }

	public SpriteInfo GetRarityIcon()
	{
		return Reward.Unit.GetRarityIcon();
	}
}
