/*
 * Shows a unit's health as an Image fill. InitUnit stores the unit and draws once, and ChangeHp
 * recomputes the ratio whenever it is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 单位血条
/// </summary>
public class BattleUnitHp : MonoBehaviour
{
    public Image Bar;
    public BattleEntity Entity;
    private Com_UnitData _unit;

    public void InitUnit(Com_UnitData unit)
    {
        _unit = unit;
        ChangeHp();
    }

    public void ChangeHp()
    {
        if (_unit == null || Bar == null)
        {
            return;
        }
        // Current hp over hp_max, clamped to 0..1. For example, 300 of 1200 fills 0.25, and hp_max
        // 0 shows empty.
        Bar.fillAmount = _unit.hp_max > 0 ? Mathf.Clamp01((float)_unit.values[BuffType.hp] / _unit.hp_max) : 0f;
    }
}
