/*
 * Base component for damage number effects that carries the value, the crit flag and the element
 * restraint. PlayDamage does nothing here and is virtual so subclasses can override it.
 */
using UnityEngine;

/// <summary>
/// 伤害数字动画的基类，播放时把数值作用到单位上
/// </summary>
public class DamageAnim : MonoBehaviour
{
    public int Value;
    public bool IsCrit;
    public Com_DamageData.DamageUnit.ElementRestraint Restraint = Com_DamageData.DamageUnit.ElementRestraint.Normal;

    public virtual void PlayDamage(BattleUnit unit)
    {
    }
}
