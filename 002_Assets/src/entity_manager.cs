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
        this.activeEntitys.Clear();
        foreach (KeyValuePair<int, BattleEntity> current in this.users)
        {
            this.activeEntitys.Add(current.Value);
        }
        foreach (KeyValuePair<int, BattleEntity> current2 in this.GetEnemys())
        {
            this.activeEntitys.Add(current2.Value);
        }
    }
    public BattleEntity BossEntity()
    {
        foreach (Dictionary<int, BattleEntity> current in this.enemys)
        {
            foreach (KeyValuePair<int, BattleEntity> current2 in current)
            {
                if (current2.Value.Type.type == Com_TypeData.Com_EntityType.multyboss)
                {
                    return current2.Value;
                }
            }
        }
        return null;
    }

    public BattleEntity RandomUser()
    {
        int num = 0;
        int num2 = this.users.Count;
        foreach (KeyValuePair<int, BattleEntity> current in this.users)
        {
            if (Utils.Rand.Next() % (num2 - num) == 0)
            {
                return current.Value;
            }
            num++;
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
                foreach (EffectTimeline current2 in current.Timelines)
                {
                    if (current2.DamageData != null)
                    {
                        foreach (KeyValuePair<BattleEntity, Com_DamageData.DamageUnit> current3 in current2.DamageData.targets)
                        {
                            if (current3.Key == target)
                            {
                                if (!current3.Value.damageFinished)
                                {
                                    list.Add(current);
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
