using System.Collections.Generic;

/// <summary>
/// 探索点下的事件配置（map_event 表）
/// </summary>
public class MapEventConfig : ConfigModel<MapEventConfig>
{
    public int event_id;                // 事件ID
    public string event_name;           // 事件名称
    public int map_id;                  // 所属地图
    public int explore_id;              // 所属探索点
    public int index;                   // 在探索点中的序号
    public int event_type;              // 事件类型（1主线 6多人BOSS）
    public int tag_type;                // 标签类型
    public int prev_event_id;           // 前置事件
    public int battle_id;               // 战斗ID
    public int enemy_level;             // 敌人等级
    public int challenge_times;         // 挑战次数（-1不限）
    public int times_refresh_type;      // 次数刷新类型
    public int is_repeat;               // 通关后能否重复挑战
    public string script_begin;         // 战斗前剧情
    public string script_after;         // 战斗后剧情
    public string pic_name_bg;          // 背景图
    public string pic_name_fg;          // 前景图
    public List<int> AdvElement;        // 推荐元素
    public Condition IntoCondition;     // 进入条件
    public Cost Cost;                   // 消耗
    public Reward Reward;               // 奖励
    public Reward ExtraReward;          // 首通奖励

    /// <summary>
    /// 通关后还能再次挑战
    /// </summary>
    public bool CanAgainBattle
    {
        get { return is_repeat > 0; }
    }

    /// <summary>
    /// 可以连续战斗
    /// </summary>
    public bool RepeatBattle
    {
        get { return is_repeat > 0; }
    }

    /// <summary>
    /// 未开启时的提示：进入条件，没有则为前置事件
    /// </summary>
    public string GetCondText()
    {
        if (IntoCondition != null && IntoCondition.Unit != null)
        {
            return IntoCondition.GetConditionDes(",");
        }
        MapEventConfig prev = Get(prev_event_id, true);
        return prev != null ? prev.event_name : string.Empty;
    }
}
