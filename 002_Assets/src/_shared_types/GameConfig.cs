/// <summary>
///	 这个类集成了一些基本的配置信息 ClassName: GameConfig
/// </summary>
public partial class GameConfigConfig : ConfigModel<GameConfigConfig>
{
	/// <summary>
    /// 当前使用的 url 表编号
    /// </summary>
	public int url_id;

}
