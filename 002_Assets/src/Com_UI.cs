/// <summary>
/// Holds references to a unit's HP bar and info UI; data only.
/// </summary>
public class Com_UI
{
    public BattleUnitHp HpBar;
    public BattleUnitInfoUI InfoUI;
}
