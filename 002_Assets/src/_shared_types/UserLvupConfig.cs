using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
///	 用户配置 ClassName: UserLvupConfig
/// </summary>
public partial class UserLvupConfig : ConfigModel<UserLvupConfig>
{
	/// <summary>
    /// 编号
    /// </summary>
	public int level_id;
	/// <summary>
    /// 体力最大值
    /// </summary>
	public int max_ap;
	/// <summary>
    /// 升级所需体力
    /// </summary>
	public int lvup_ap;
	/// <summary>
    /// 升级所需经验
    /// </summary>
	public int exp;
	/// <summary>
    /// 开放探索地图数
    /// </summary>
	public int map_explore;
	/// <summary>
    /// 用户等级
    /// </summary>
	public int user_lv;
}
public partial class UserLvupConfig : ConfigModel<UserLvupConfig>
{
    private static int HighestLevel = -1;
    public static int GetHighestLevel()
    {
        if (HighestLevel > -1)
            return HighestLevel;
        int[] levels = new int[Datas.Count];
        Datas.Keys.CopyTo(levels, 0);
        HighestLevel = Mathf.Max(levels);
        return HighestLevel;
    }
}
