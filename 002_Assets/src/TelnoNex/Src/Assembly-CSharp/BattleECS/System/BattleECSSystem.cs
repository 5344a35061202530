/*
 * Base class for battle systems, with empty virtual hooks. ECS and LoopStop forward to the static
 * BattleECS.ECS, so a system always works on the current battle.
 */
using LitJson;

/// <summary>
/// 战斗系统基类，由 BattleECS 创建并按顺序驱动
/// </summary>
public class BattleECSSystem
{
    // 当前战斗
    public BattleECS ECS
    {
        get { return BattleECS.ECS; }
    }

    // 战斗主循环是否停止
    public bool LoopStop
    {
        get { return ECS.LoopStop; }
        // Setting this to true makes BattleECS.Update return right after the current system.
        set { ECS.LoopStop = value; }
    }

    // 用服务器的战斗数据初始化
    public virtual void InitWithData(JsonData data)
    {
    }

    // 所有数据初始化完成后
    public virtual void InitAfterData()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Clear()
    {
    }
}
