using LitJson;

public class StoreEventConfig : ConfigModel<StoreEventConfig>
{
	/// <summary>
	/// 活动ID
	/// </summary>
	public int store_event_id;
	/// <summary>
	/// 活动标题
	/// </summary>
	public string store_event_name;
	/// <summary>
	/// 图片地址
	/// </summary>
	public string image_url;
	/// <summary>
	/// 描述
	/// </summary>
	public string description;
	/// <summary>
	/// 开始时间戳
	/// </summary>
	public int start_time;
	/// <summary>
	/// 结束时间戳
	/// </summary>
	public int end_time;
	/// <summary>
	/// 小时组
	/// </summary>
	public JsonData hour;
	/// <summary>
	/// weekday
	/// </summary>
	public JsonData weekday;
}
