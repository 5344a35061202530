using System.Collections.Generic;
/// <summary>
///	 配置 ClassName: TownBuildMaskConfig
/// </summary>
public partial class TownBuildMaskConfig : ConfigModel<TownBuildMaskConfig>
{
	/// <summary>
    /// 主键
    /// </summary>
	public int id;
	/// <summary>
    /// 区域
    /// </summary>
	public int area;
	/// <summary>
    /// 类型
    /// </summary>
	public int type;
	/// <summary>
    /// 街景建筑ID
    /// </summary>
	public int build_id;
	/// <summary>
    /// 坐标
    /// </summary>
	public List< int> Pos;
}
public partial class TownBuildMaskConfig : ConfigModel<TownBuildMaskConfig>
{
}
