/*
 * Holds the Com_Filter list that makes up a target range, beside an enum of range kinds such as
 * self, all, random picks, nearest or farthest, and the smallest or largest speed, attack or HP.
 */
using System.Collections.Generic;

/// <summary>
/// 技能作用范围，由若干过滤条件组成（配置如 "random:1:2;self"）
/// </summary>
public class Com_TargetRange
{
    public enum TargetRangeType
    {
        self,
        all,
        all_ignoreself,
        random,
        random_ignoreself,
        random_canrepeat,
        element,
        nearest,
        farest,
        speed_smallest,
        attack_smallest,
        hp_smallest,
        hp_smallest_rate,
        speed_largest,
        attack_largest,
        hp_largest,
        hp_largest_rate,
        speed_large,
        attack_large,
        hp_large,
        speed_small,
        attack_small,
        hp_small,
        near_than,
        far_than,
        back,
        front,
        station,
    }

    public List<Com_Filter> Filter = new List<Com_Filter>();
}
