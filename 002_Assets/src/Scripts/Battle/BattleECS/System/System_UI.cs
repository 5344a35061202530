/// <summary>
/// Binds hp bars and info panels to battle entities and refreshes them. SetUnitUI binds the panel,
/// shows it, and then turns its parent off and back on. ChangeHp updates whichever hp displays
/// exist. ChangePower does the same and then, when the info panel carries a BattleTrumpUI, updates
/// that panel's power display.
/// </summary>
public  class System_UI : BattleECSSystem
{

    public void SetHpBar(BattleEntity entity, BattleUnitHp hp)
    {
        entity.UI.HpBar = hp;
        hp.InitUnit(entity.Unit);
        hp.Entity = entity;
    }
    public void SetUnitUI(BattleEntity entity, BattleUnitInfoUI ui)
    {
        entity.UI.InfoUI = ui;
        ui.SetUnit(entity);
        ui.gameObject.SetActiveEx(true);
        ui.transform.parent.gameObject.SetActiveEx(false);
        ui.transform.parent.gameObject.SetActiveEx(true);
    }



    public void ChangeHp(BattleEntity entity)
    {
        if(entity.UI.InfoUI != null) entity.UI.InfoUI.HpBar.ChangeHp();
        if (entity.UI.HpBar != null) entity.UI.HpBar.ChangeHp();
    }

    public void ChangePower(BattleEntity entity)
    {
        ChangeHp(entity);
        var trumpUI = entity.UI.InfoUI != null ? entity.UI.InfoUI.GetComponent<BattleTrumpUI>() : null;
        if (trumpUI != null) trumpUI.UpdatePower();
    }
}
