/*
 * Shows the damage dealt to a multiplayer boss once Boss is set; confirming returns to the main
 * scene.
 */
using UnityEngine;

/// <summary>
/// 多人boss战结束：显示对boss造成的伤害
/// </summary>
public class MultyBossFinishedView : ViewController
{
    public UIText DamageText;

    private BattleEntity _boss;

    public BattleEntity Boss
    {
        get { return _boss; }
        set
        {
            _boss = value;
            // Entry HP 5000 with 3200 left gives 1800; a negative result is shown as 0.
            var damage = _boss.Unit.entry_hp - BattleECS.ECS.GetParam(_boss, BuffType.hp);
            DamageText.text = Mathf.Max(0, damage).ToString();
        }
    }

    public void OnConfirmClick()
    {
        AudioPlayer.StopBGM(0.5f);
        NavigateController.SwitchScene<MainScene>();
    }
}
