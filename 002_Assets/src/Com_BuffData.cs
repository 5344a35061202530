/*
 * Data for one buff on a unit: settings and effect names from config, timing fields, the source
 * entity, a running effect GameObject, and the property changes it carries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单位身上的一个buff
/// </summary>
public class Com_BuffData
{
    public int buff_id;
    public string name;
    public string info;
    public Condition cond;
    // 0 debuff 1 debuff 2 buff 3 即时效果
    public int type;
    public bool issubskill;
    public bool infiniteTime;
    public float duration;
    public float interval;
    public float time;
    public bool isclear;
    public bool isshow;
    public bool relieve_enabled;
    public bool is_boss_resist;
    public ResourcesConfig resConfig;
    public int anime_player;
    public int anime_target;
    public string buffeffect_add;
    public string buffeffect_running;
    public string buff_effect_remove;
    public string buffeffect_trigger;
    public string buff_anime = string.Empty;
    public GameObject buffeffect_running_object;
    public BattleEntity src;
    public BattleEntity waitCutin;
    /// <summary>
    /// Each instance starts with its own BattleParam and tag list.
    /// </summary>
    public BattleParam property = new BattleParam();
    public List<string> tags = new List<string>();
}
