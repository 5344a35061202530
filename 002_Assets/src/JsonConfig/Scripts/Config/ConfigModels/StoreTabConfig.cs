using LitJson;

public class StoreTabConfig : ConfigModel<StoreTabConfig>
{
     /// <summary>
    /// 编号
    /// </summary>
	public int id;
	/// <summary>
	/// 名称
	/// </summary>
	public string name;

	public override void OnCheckLoadEnded()
	{
	}
}
