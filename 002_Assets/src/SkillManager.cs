/*
 * Static registry from skill ID to ISkillConfig. Get returns null for an unknown ID, and Clear
 * empties the registry.
 */
using System.Collections.Generic;

public class SkillConfigManager
{
    private static Dictionary<int, ISkillConfig> _datas = new Dictionary<int, ISkillConfig>();

    public static void AddSkill(ISkillConfig config)
    {
        if (_datas.ContainsKey(config.GetID()))
        {
        }
        // A repeated ID silently overwrites the earlier entry.
        _datas[config.GetID()] = config;
    }

    public static ISkillConfig Get(int skillId)
    {
        if (!_datas.ContainsKey(skillId))
        {
            return null;            //探索行为返回为null跳过
        }
        return _datas[skillId];
    }

    public static void Clear()
    {
        _datas.Clear();
    }
};
