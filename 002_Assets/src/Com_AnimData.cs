/// <summary>
/// 动作数据：普攻/技能的动画配置与普攻冷却
/// </summary>
public class Com_AnimData
{
    public BattleAnimConfig Anim;
    // 小于0时可以普攻
    public float attackCD = -1f;
}
