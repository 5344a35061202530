using System.Collections.Generic;

/// <summary>
///	 合成配置 ClassName: CombineConfig
/// </summary>
public class CombineConfig : ConfigModel<CombineConfig>
{
	/// <summary>
    /// 合成ID
    /// </summary>
	public int id;
	/// <summary>
    /// 合成分页（MergeType + 1）
    /// </summary>
	public int type;
	/// <summary>
    /// 合成所在的建筑
    /// </summary>
	public int build_id;
	/// <summary>
    /// 需要的建筑等级
    /// </summary>
	public int build_lv;
	/// <summary>
    /// 每日次数上限（0无限制）
    /// </summary>
	public int day_limit;
	/// <summary>
    /// 合成所需道具
    /// </summary>
	public Cost ItemCost;
	/// <summary>
    /// 额外消耗（金币）
    /// </summary>
	public Cost ExtraCost;
	/// <summary>
    /// 合成产物
    /// </summary>
	public Reward Reward;

	/// <summary>
    /// 建筑等级是否已满足
    /// </summary>
	public bool openState;

	private static Dictionary<int, List<CombineConfig>> mergeDic = new Dictionary<int, List<CombineConfig>>();

	public new static void Reset()
	{
		ConfigModel<CombineConfig>.Reset();
		mergeDic.Clear();
	}

	public override void OnCheckLoadEnded()
	{
		base.OnCheckLoadEnded();
		if (!mergeDic.ContainsKey(build_id))
		{
			mergeDic.Add(build_id, new List<CombineConfig>());
		}
		mergeDic[build_id].Remove(this);
		mergeDic[build_id].Add(this);
	}

	/// <summary>
    /// 某个建筑能合成的全部配置
    /// </summary>
	public static List<CombineConfig> GetMerges(int build_id)
	{
		List<CombineConfig> list;
		if (mergeDic.TryGetValue(build_id, out list))
		{
			return new List<CombineConfig>(list);
		}
		return new List<CombineConfig>();
	}
}
