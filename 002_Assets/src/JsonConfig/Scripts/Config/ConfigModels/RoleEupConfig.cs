/*
 * Indexes breakthrough rows by role and stage, so callers can fetch a stage's cost, its flat
 * attribute bonuses, or the number of stages. As loading finishes, each row adds itself to the
 * shared static RoleConfigs map. Reset empties that map and has to run before the rows load again,
 * since Dictionary.Add throws on a repeated stage for the same role. Lookups return null or 0 when
 * the role or stage is absent.
 */
using LitJson;
using System.Collections.Generic;

public class RoleEupConfig : ConfigModel<RoleEupConfig>
{
	/// <summary>
	/// Outer key is role_id and inner key is star; one map is shared by all instances.
	/// </summary>
	static Dictionary<int,Dictionary<int,RoleEupConfig>> RoleConfigs = new Dictionary<int, Dictionary<int, RoleEupConfig>>();

	/// <summary>
	/// 编号
	/// </summary>
	public int id;
	/// <summary>
	/// 进阶阶段
	/// </summary>
	public int star;
	/// <summary>
	/// 角色编号
	/// </summary>
	public int role_id;
	/// <summary>
	/// 升级消耗
	/// </summary>
	public Cost Cost;
	/// <summary>
	/// 攻击属性固定值
	/// </summary>
	public int attack_up;
	/// <summary>
	/// 生命属性固定值
	/// </summary>
	public int hp_up;
	/// <summary>
	/// 速度属性固定值
	/// </summary>
	public int speed_up;
	/// <summary>
	/// 采集速度属性固定值
	/// </summary>
	public int product_up;
	/// <summary>
	/// 采集时间属性固定值
	/// </summary>
	public int autoquest_up;
	/// <summary>
	/// 攻击属性增幅
	/// </summary>
	public int attack_rate;
	/// <summary>
	/// 生命值增幅
	/// </summary>
	public int hp_rate;
	/// <summary>
	/// 速度属性增幅
	/// </summary>
	public int speed_rate;
	/// <summary>
	/// 采集速度属性增幅
	/// </summary>
	public int product_rate;
	/// <summary>
	/// 采集时间属性增幅
	/// </summary>
	public int autoquest_rate;

	public static void Reset()
	{
		RoleConfigs.Clear();
	}

	public override void OnCheckLoadEnded()
	{
		base.OnCheckLoadEnded();
		if (!RoleConfigs.ContainsKey(this.role_id))
		{
			RoleConfigs.Add (this.role_id, new Dictionary<int, RoleEupConfig> ());
		}
		// A second row with the same role_id and star throws ArgumentException here.
		RoleConfigs [this.role_id].Add (this.star, this);
    }

    /// <summary>
    /// Returns only the Cost of the matching row, or null when either key is missing.
    /// </summary>
    public static Cost Get(int role_id, int star)
    {
        if (!RoleConfigs.ContainsKey(role_id))
            return null;
        if (!RoleConfigs[role_id].ContainsKey(star))
            return null;
        return RoleConfigs[role_id][star].Cost;
    }

    /// <summary>
    /// 得到角色突破项
    /// </summary>
    public static RoleEupConfig GetEup(int role_id, int star)
    {
        if (!RoleConfigs.ContainsKey(role_id))
        {
            return null;
        }

        if (!RoleConfigs[role_id].ContainsKey(star))
        {
            return null;
        }

        return RoleConfigs[role_id][star];
    }

    /// <summary>
    /// 得到角色突破次数
    /// </summary>
    public static int GetEupTimes(int role_id)
    {
        // Number of stage rows loaded for the role, or 0 if it has none; the star keys are counted
        // whatever their values.
        if (!RoleConfigs.ContainsKey(role_id))
        {
            return 0;
        }

        return RoleConfigs[role_id].Count;
    }

    /// <summary>
    /// 得到突破一次的属性值
    /// </summary>
    /// <param name="type"></param>
    /// <param name="role_id"></param>
    /// <param name="star"></param>
    /// <returns></returns>
    public static int GetEup(BasicAttribute type, int role_id, int star)
    {
        // Returns the flat *_up bonus for one stage; the *_rate fields are not read here. A
        // missing stage or an unlisted attribute gives 0.
        RoleEupConfig config = GetEup(role_id, star);
        if (config == null) return 0;

        int res = 0;
        switch (type)
        {
            case BasicAttribute.Hp:
                res = config.hp_up;
                break;
            case BasicAttribute.Attack:
                res = config.attack_up;
                break;
            case BasicAttribute.Speed:
                res = config.speed_up;
                break;
            case BasicAttribute.Quest:
                res = config.autoquest_up;
                break;
            case BasicAttribute.Production:
                res = config.product_up;
                break;
        }
        return res;
    }

	/// <summary>
	/// Sums the flat bonuses of stages 0 through star − 1. Example: star 2 adds stage 0 and stage
	/// 1, and a missing stage adds 0. A star of 0 or less returns 0.
	/// </summary>
	public static int GetAttribute(BasicAttribute type, int role_id, int star)
	{
		if(star > 0)
		{
			int res = 0;
			for(int i=0; i<star; i++)
			{
				res += GetEup(type, role_id, i);
			}
			return res;
		}
		else
		{
			return 0;
		}
    }
}
