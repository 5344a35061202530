/*
 * Shows a trump's charge as a fill mask and enables its button once the trump unit's hp reaches
 * zero. Clicks are forwarded to the battle UI's trump handlers.
 */
using DG.Tweening;
using UnityEngine;

using UnityEngine.UI;

using Image = UnityEngine.UI.Image;

public class BattleTrumpUI : MonoBehaviour
{
    public bool Enabled = true;

    public int TrumpIndex;

    public UIImage TrumpImage;
    public UIImage TrumpMask;
    public UIImage TrumpElement;
    public Button Btn;


    public float viewFillAmount;
    public float realFillAmount;
    public static BattleTrumpUI SkillUI;

    private void Start()
    {
        SkillUI = this;
        UpdatePower();
    }

    // 法器的能量（法器单位的 hp）从满减到 0 时可以释放，遮罩随之退去
    public void UpdatePower()
    {
        var entity = BattleECS.ECS.EntityManager.trumps[TrumpIndex];
        if (entity == null || entity.Unit.hp_max <= 0)
        {
            return;
        }
        // For example, hp 30 of 120 gives realFillAmount 0.75 and a mask fill of 0.25. The button
        // unlocks only at 1, when hp is 0 or less.
        realFillAmount = 1f - Mathf.Clamp01((float)BattleECS.ECS.GetHp(entity) / entity.Unit.hp_max);
        viewFillAmount = realFillAmount;
        TrumpMask.fillAmount = 1f - viewFillAmount;
        Btn.interactable = Enabled && realFillAmount >= 1f;
    }

    public void OnTeamSkillClick()
    {
        if (TrumpIndex == 0)
        {
            BattleECS.ECS.UI.OnTrumpSkill1Click();
        }
        else
        {
            BattleECS.ECS.UI.OnTrumpSkill2Click();
        }
        // The click handler refills the trump's hp when the skill fires, so this refresh restores
        // the full mask and disables the button.
        UpdatePower();
    }
}
