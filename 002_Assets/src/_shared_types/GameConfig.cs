/// <summary>
///	 这个类集成了一些基本的配置信息 ClassName: GameConfig
/// </summary>
public partial class GameConfig : ConfigModel<GameConfig>
{

}
