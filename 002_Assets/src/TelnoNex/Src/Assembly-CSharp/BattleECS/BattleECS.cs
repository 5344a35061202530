/*
 * Holds one battle's state: component objects, system objects and scene views, reached through the
 * static ECS. Setting BattleJson creates the host object on first use and calls Init. Init
 * rebuilds every component and system, runs their data setup in a fixed order, and fills the
 * per-frame update list. Update runs those systems in list order unless the battle is paused or
 * stopped, and leaves mid-frame if a system pauses or stops the loop. The class also provides the
 * scene root, the preload node, effect spawning, and attribute values that add base and buff
 * amounts.
 */
using System.Collections.Generic;
using CardGame.Battle;
using LitJson;
using UnityEngine;

/// <summary>
/// 战斗中心：BattleECS.ECS 保存一场战斗的组件、系统与场景对象，并每帧驱动各系统
/// </summary>
public class BattleECS : MonoBehaviour
{
    /// <summary>
    /// The one battle instance; systems read it through BattleECSSystem.ECS.
    /// </summary>
    public static BattleECS ECS;

    private static JsonData _battleJson;

    /// <summary>
    /// 服务器返回的战斗数据，设置时初始化整场战斗
    /// </summary>
    public static JsonData BattleJson
    {
        get { return _battleJson; }
        set
        {
            _battleJson = value;
            // The host is created once and kept across scene loads; later battles reuse it, and
            // Init replaces its state.
            if (ECS == null)
            {
                var go = new GameObject("BattleECS");
                DontDestroyOnLoad(go);
                ECS = go.AddComponent<BattleECS>();
            }
            // Every assignment reinitialises the battle, even with the same data.
            ECS.Init(value);
        }
    }

    /// <summary>
    /// Only systems added here in Init get a per-frame Update from this class.
    /// </summary>
    private List<BattleECSSystem> _updateSystems = new List<BattleECSSystem>();
    private Transform _preloadTrans;

    public int BattleId;
    /// <summary>
    /// Init sets this to true, so nothing ticks until another caller clears it.
    /// </summary>
    public bool Paused = true;
    // 战斗结束后主循环停止
    public bool LoopStop;

    #region 组件
    public Com_BattleStage Stage = new Com_BattleStage();
    public Com_PublicStatus PublicStatus = new Com_PublicStatus();
    public Com_Winner Winner = new Com_Winner();
    public Com_RewardData Reward = new Com_RewardData();
    public EntityManager EntityManager = new EntityManager();
    #endregion

    #region 系统
    public System_BattleStage Progress;
    public System_Trump Trump;
    public System_Role Role;
    public System_Enemy Enemy;
    public System_Reward RewardSystem;
    public System_SubSkill SubSkill;
    public System_Skill Skill;
    public System_SkillTrigger SkillTrigger;
    public System_TargetRange Target;
    public System_Damage Damage;
    public System_Buff Buff;
    public System_Transform Position;
    public System_Action Action;
    public System_UI UISystem;
    public System_Preload Preload;
    #endregion

    #region 场景对象
    public BattleView View;
    public BattleUIView UI;
    public BattleScreen Screen;
    public BattleCutIn CutIn;
    public BattleEffectTrans EffectTrans;
    #endregion

    public void Init(JsonData json)
    {
        // battle_id from the data wins, then the quest battle config; if neither is present,
        // BattleId keeps its previous value.
        if (json["battle_id"] != null)
        {
            BattleId = json["battle_id"].ToInt();
        }
        else if (QuestRequest.BattleCfg != null)
        {
            BattleId = QuestRequest.BattleCfg.battle_id;
        }

        // Stops coroutines left on this component by an earlier battle.
        StopAllCoroutines();
        Paused = true;
        LoopStop = false;
        // Fresh components, so nothing from the previous battle carries over; references to the
        // old objects held elsewhere no longer point at the current battle.
        Stage = new Com_BattleStage();
        PublicStatus = new Com_PublicStatus();
        Winner = new Com_Winner();
        Reward = new Com_RewardData();
        EntityManager = new EntityManager();

        // Every system is recreated, but only five get InitWithData and two get InitAfterData
        // below.
        Progress = new System_BattleStage();
        Trump = new System_Trump();
        Role = new System_Role();
        Enemy = new System_Enemy();
        RewardSystem = new System_Reward();
        SubSkill = new System_SubSkill();
        Skill = new System_Skill();
        SkillTrigger = new System_SkillTrigger();
        Target = new System_TargetRange();
        Damage = new System_Damage();
        Buff = new System_Buff();
        Position = new System_Transform();
        Action = new System_Action();
        UISystem = new System_UI();
        Preload = new System_Preload();

        // 法器先于角色（角色要加上法器数值），敌人先于奖励（奖励分配到敌人身上）
        Progress.InitWithData(json);
        Trump.InitWithData(json);
        Role.InitWithData(json);
        Enemy.InitWithData(json);
        RewardSystem.InitWithData(json);

        // 副技能的buff先加上，再由单位系统算出血量
        SubSkill.InitAfterData();
        Role.InitAfterData();

        // 每帧：预加载、关卡进度与胜负、移动、攻击与技能、buff
        _updateSystems.Clear();
        _updateSystems.Add(Preload);
        _updateSystems.Add(Progress);
        _updateSystems.Add(Position);
        _updateSystems.Add(Action);
        _updateSystems.Add(Buff);
    }

    void Update()
    {
        // GameOption.BattlePause is a global pause on top of this battle's own flags.
        if (Paused || LoopStop || GameOption.BattlePause)
        {
            return;
        }
        foreach (var system in _updateSystems)
        {
            system.Update();
            // Checked after each system, so if an earlier system sets LoopStop, the systems after
            // it in the list are skipped for that frame.
            if (Paused || LoopStop)
            {
                return;
            }
        }
    }

    /// <summary>
    /// 战斗场景的根节点
    /// </summary>
    public Transform MainTrans
    {
        // Falls back to this object's transform when no BattleScene exists.
        get { return BattleScene.Instance != null ? BattleScene.Instance.transform : transform; }
    }

    /// <summary>
    /// 预加载的资源放在这里（屏幕外）
    /// </summary>
    public Transform PreloadTrans
    {
        get
        {
            // Rebuilt when the node has been destroyed or MainTrans has changed, for example when
            // a BattleScene appears after the first access.
            if (_preloadTrans == null || _preloadTrans.parent != MainTrans)
            {
                var go = new GameObject("Preload");
                go.transform.SetParent(MainTrans);
                go.AddComponent<ActionEventSendObject>();
                _preloadTrans = go.transform;
            }
            return _preloadTrans;
        }
    }

    /// <summary>
    /// 播放一个特效时间轴，src 为发起方
    /// </summary>
    public EffectTimeline PlayEffect(string path, ActionEventSendObject src, Transform parent)
    {
        // Loads the prefab from "Effects/" + path under parent.
        GameObject go = Loader.GetViewPrefab("Effects/" + path, parent);
        var timeline = go.GetComponent<EffectTimeline>();
        if (timeline == null)
        {
            // 特效没有时间轴时，按一次命中、默认持续时间处理
            if (go.GetComponent<EffectActionSelf>() == null)
            {
                go.AddComponent<EffectActionSelf>();
            }
            if (go.GetComponent<EffectActionHit>() == null)
            {
                go.AddComponent<EffectActionHit>();
            }
            timeline = go.AddComponent<EffectTimeline>();
        }
        // src is stored in the timeline's 发起方 field.
        timeline.发起方 = src;
        return timeline;
    }

    #region 属性
    /// <summary>
    /// 属性值：基础值 + buff加成
    /// </summary>
    public int GetParam(BattleEntity entity, string key)
    {
        // A missing Unit or Add contributes 0, so an entity with neither reads 0.
        int v = 0;
        if (entity.Unit != null)
        {
            v += entity.Unit.values[key];
        }
        if (entity.Add != null)
        {
            v += entity.Add.values[key];
        }
        return v;
    }

    public int GetParam(BattleEntity entity, BuffType type)
    {
        return GetParam(entity, type.ToString());
    }

    /// <summary>
    /// 计算百分比加成后的属性值：(基础值 + buff加成) * (1 + 属性_rate‰)
    /// </summary>
    public int GetParamRate(BattleEntity entity, BuffType type)
    {
        var key = type.ToString();
        // The rate is per mille and the cast truncates: hp 200 with hp_rate 500 gives 300, hp 201
        // gives 301 (from 301.5), and a rate of -500 halves the value.
        return (int)(GetParam(entity, key) * (1f + GetParam(entity, key + "_rate") / 1000f));
    }

    public int GetHp(BattleEntity entity)
    {
        return GetParam(entity, BuffType.hp);
    }

    public float GetHpRate(BattleEntity entity)
    {
        // Guards against division by zero; hp 50 with hp_max 200 gives 0.25.
        if (entity.Unit == null || entity.Unit.hp_max <= 0)
        {
            return 0f;
        }
        return (float)GetHp(entity) / entity.Unit.hp_max;
    }
    #endregion
}
