/*
 * Tracks battle participants: player-side users keyed by int, one enemy dictionary per wave, and a
 * flat activeEntitys list rebuilt from users plus the current wave's enemies. GetEnemys indexes
 * enemys by BattleECS.ECS.Stage.wave, so that wave must be a valid index. GetSrcWithTarget reads
 * activeEntitys, so UpdateEntitys should run after users or the wave change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityManager
{
    public Dictionary<int, BattleEntity> users = new Dictionary<int, BattleEntity>();
    public List<Dictionary<int, BattleEntity>> enemys = new List<Dictionary<int, BattleEntity>>();
    public List<BattleEntity> trumps = new List<BattleEntity>();
    public List<BattleEntity> activeEntitys = new List<BattleEntity>();
    public static int StaticKey;

    public Dictionary<int, BattleEntity> GetEnemys()
    {
        return this.enemys[BattleECS.ECS.Stage.wave];
    }

    /// <summary>
    /// Returns the first users value in enumeration order, or null when users is empty.
    /// </summary>
    public BattleEntity First
    {
        get
        {
            foreach (KeyValuePair<int, BattleEntity> current in this.users)
            {
                return current.Value;
            }
            return null;
        }
    }
    public void UpdateEntitys()
    {
        // Clearing first keeps entities from earlier waves or calls from piling up in the list.
        this.activeEntitys.Clear();
        foreach (KeyValuePair<int, BattleEntity> current in this.users)
        {
            this.activeEntitys.Add(current.Value);
        }
        foreach (KeyValuePair<int, BattleEntity> enemy in this.GetEnemys())
        {
            this.activeEntitys.Add(enemy.Value);
        }
    }
    /// <summary>
    /// Scans every wave, not only the current one, and returns the first multyboss found, or null.
    /// </summary>
    public BattleEntity BossEntity()
    {
        foreach (Dictionary<int, BattleEntity> current in this.enemys)
        {
            foreach (KeyValuePair<int, BattleEntity> enemy in current)
            {
                if (enemy.Value.Type.type == Com_TypeData.Com_EntityType.multyboss)
                {
                    return enemy.Value;
                }
            }
        }
        return null;
    }

    public BattleEntity RandomUser()
    {
        int index = 0;
        int count = this.users.Count;
        foreach (KeyValuePair<int, BattleEntity> current in this.users)
        {
            // Picks each entry with chance 1/(count-index). For 3 users: the first is taken when
            // Next()%3 is 0, else the second when %2 is 0, else the third, since x%1 is always 0.
            // Null comes back only when users is empty.
            if (Utils.Rand.Next() % (count - index) == 0)
            {
                return current.Value;
            }
            index++;
        }
        return null;
    }
    public List<BattleEntity> GetSrcWithTarget(BattleEntity target)
    {
        List<BattleEntity> list = new List<BattleEntity>();
        foreach (BattleEntity current in this.activeEntitys)
        {
            bool flag = false;
            if (current.Status.action == Com_Status.Action.Attack || current.Status.action == Com_Status.Action.Skill)
            {
                foreach (EffectTimeline timeline in current.Timelines)
                {
                    if (timeline.DamageData != null)
                    {
                        foreach (KeyValuePair<BattleEntity, Com_DamageData.DamageUnit> hit in timeline.DamageData.targets)
                        {
                            if (hit.Key == target)
                            {
                                if (!hit.Value.damageFinished)
                                {
                                    list.Add(current);
                                    // The flag lets the timeline loop stop too, so each source is
                                    // added at most once.
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        if (flag)
                        {
                            break;
                        }
                    }
                }
            }
        }
        return list;
    }
}
