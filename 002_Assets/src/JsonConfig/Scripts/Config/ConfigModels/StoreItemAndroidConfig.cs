using LitJson;

public class StoreItemAndroidConfig : ConfigModel<StoreItemAndroidConfig>
{
	/// <summary>
	///商品编号
	/// </summary>
	public string recharge_id;
	/// <summary>
	///安卓 商品id
	/// </summary>
	public string product_id;
	/// <summary>
	///排序
	/// </summary>
	public int sort;
	/// <summary>
	///是否开启
	/// </summary>
	public int enable;
	/// <summary>
	///属于分页
	/// </summary>
	public int tab_type;
	/// <summary>
	///商品类型1金石代币2道具礼包4月卡3周卡5QQ至尊特权6每日礼物7战神代币
	/// </summary>
	public int recharge_type;
	/// <summary>
	///价格
	/// </summary>
	public int recharge_price;
	/// <summary>
	///礼包名称
	/// </summary>
	public string recharge_name;
	/// <summary>
	///数值标记，招外到也是-1,首次充值多得一倍，如果不多返还就0
	/// </summary>
	public int is_bonus;
	/// <summary>
	///替换道具id，没用的话为0不能大于2体力，钥匙，1,2都暂时不能替换
	/// </summary>
	public string replace_item_id;
	/// <summary>
	///图标描述：XX倍
	/// </summary>
	public string description;
	/// <summary>
	///图片编号
	/// </summary>
	public string recharge_pic;
	/// <summary>
	///礼包奖励
	/// </summary>
	public Reward RechargeReward;
	/// <summary>
	///特权描述
	/// </summary>
	public string privilege;
	/// <summary>
	///过期时间（仅每日礼物和战神币用，其他为0）
	/// </summary>
	public int validity;
	/// <summary>
	///购买次数（1为不限制，仅每日特权是无限，其他专属礼包均为1次）
	/// </summary>
	public int limit;
	/// <summary>
	///刷新时间 4是0点刷新，3是5点， 2 是15点
	/// </summary>
	public int refresh_time;

	public override void OnCheckLoadEnded()
	{
	}
}
