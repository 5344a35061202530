/// <summary>
///	 配置 ClassName: URLConfig
/// </summary>
public partial class UrlConfig : ConfigModel<UrlConfig>
{
	/// <summary>
    /// 编号
    /// </summary>
	public int id;
	/// <summary>
    /// url前缀
    /// </summary>
	public string url;
	/// <summary>
    /// channel
    /// </summary>
	public string channel;
	/// <summary>
    /// sdk
    /// </summary>
	public int sdk;
	/// <summary>
    /// sdkname
    /// </summary>
	public string sdkname;
	/// <summary>
    /// remark
    /// </summary>
	public string remark;

    public static string Channel
    {
        get
        {
            return Current.channel;
        }
    }

    public static UrlConfig Current
    {
        get
        {
            return Get(ConfigModel<GameConfigConfig>.User.url_id);
        }
    }
}
