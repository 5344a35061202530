using System.Collections.Generic;
using LitJson;

/// <summary>
///	 这个类集成了一些基本的配置信息 ClassName: GameConfig
/// </summary>
public partial class GameConfigConfig : ConfigModel<GameConfigConfig>
{
	/// <summary>
    /// 当前使用的 url 表编号
    /// </summary>
	public int url_id;
	public int ap_recovery;                       //体力恢复一点的分钟数
	public List<int> ApBuy;                       //购买体力：[消耗种类, 配件种类]
	public List<int> ApCost;                      //第 n 次购买体力的消耗
	public List<int> Limit;                       //[卡牌上限, 装备上限]
	public List<int> Friendly;                    //助战获得的友情点
	public List<int> TrumpPower;                  //卡牌初始能量
	public List<int> TrumpSellGold;               //按稀有度的卡牌出售金币
	public List<int> GachaRolecoin;               //按稀有度重复获得时的角色币
	public List<int> MaxElvTrumpEup;              //按稀有度的卡牌进化上限
	public List<int> MaxSkillvTrumpSup;           //按稀有度的卡牌技能等级上限
	public List<List<int>> MaxLvRoleEup;          //[星级][稀有度] 角色等级上限
	public List<List<int>> MaxRoleLove;           //[星级][稀有度] 角色好感上限
	public List<List<double>> EffectRoleSup;      //[星级][等级] 角色强化效率
	public List<List<double>> EffectTrumpSup;     //[星级][等级] 卡牌强化效率
	public List<int> TownVisitCost;               //第 n 次刷新拜访的消耗
	public JsonData MapExploreTime;               //自动探索时长（秒）: 说明
	public Condition MysteryShopOpen;             //神秘商店开放条件
	public JsonData skin_star_suffix;             //皮肤星级的资源后缀
	public JsonData skin_star_type;               //皮肤星级的名称
	public int battle_unit_entry_time;            //单位入场时间（毫秒）
	public int cutin_skillname_fadeout;           //技能名淡出时间（毫秒）
	public int time_cost_rate;                    //加速：每颗钻石抵扣的秒数
	public int veldebex_grade_rank_num;           //繁荣度排行显示人数
	public int report_times;                      //多人Boss每日举报次数
	public int town_visit;                        //每次刷新增加的拜访次数

}
