/*
 * Battle HUD controller that registers itself as BattleECS.ECS.UI and mirrors the countdown, wave
 * counter and boss damage. It turns button presses into changes on GameOption, BattleHelper and
 * the trump entities. Pause and auto presses count only in the Wait or Cutin status and trump
 * skills only in Wait, while speed presses are always accepted. Firing a trump skill marks that
 * trump's first none-type skill as done waiting and refills its hp to restart the charge. It also
 * disables pause, speed and option until SetBtnEnabled is called again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Text = UnityEngine.UI.Text;

public class BattleUIView : ViewController
{
    public GameObject UnitBtn;
    public int PlayOnIndex;


    public Text Group;
    public Text GroupMax;
    public Text TimeDown;
    private float _timeDown;
    public List<UIImage> BoxIcon;
    public List<Text> BoxCount;

    [FormerlySerializedAs("Info")] 
    public GameObject InfoNode;

    public DBText SumDamage;
    [FormerlySerializedAs("Option")] public Button BtnOption;

    [FormerlySerializedAs("Auto")] public SwitchButton BtnAuto;
    [FormerlySerializedAs("Speed")] public SwitchButton BtnSpeed;
    [FormerlySerializedAs("Pause")] public SwitchButton BtnPause;

    public GameObject RepeatResume;
    public DBText RepeatCount;
    public GameObject RepeatStop;

    public UIImage[] BackHeads = new UIImage[0];

    public List<BattleUnitInfoUI> Heads = new List<BattleUnitInfoUI>();
    public List<BattleUnitInfoUI> Enemys = new List<BattleUnitInfoUI>();
    public List<BattleUnitInfoUI> Trumps = new List<BattleUnitInfoUI>();

    // Use this for initialization
    void Start()
    {
        // Other scripts such as BattleTrumpUI reach these handlers through this reference, so it
        // is set before anything else.
        BattleECS.ECS.UI = this;
        // The switch's starting state follows the stored speed level: 0 calls OnSelectedClick and
        // any other level calls OnNormalClick.
        if (GameOption.BattleSpeedLevel == 0)
        {
            BtnSpeed.OnSelectedClick();
        }
        else
        {
            BtnSpeed.OnNormalClick();
        }

        SetBtnEnabled(false);
        
        // A negative RepeatBattle means no repeat run, so both repeat controls are hidden.
        if (BattleHelper.RepeatBattle >= 0)
        {
            UpdateRepeat();
        }
        else
        {
            RepeatResume.SetActiveEx(false);
            RepeatStop.SetActiveEx(false);
        }
    }

    public void ResetTimeDown(int v)
    {
        _timeDown = v;
        // Update rewrites this label every frame from the stage countdown, so this value shows
        // only until the next frame.
        TimeDown.text = ((int) _timeDown).ToString();
    }

    public void SetBtnEnabled(bool v)
    {
        BtnPause.SetEnabled(v);
        BtnSpeed.SetEnabled(v);
        // Option is a plain Button, so its enabled flag is toggled directly instead of going
        // through SetEnabled.
        BtnOption.enabled = v;
    }

    public void UpdateSumDamage()
    {
        SumDamage.SetActiveEx(true);
        var boss = BattleECS.ECS.EntityManager.BossEntity();
        // Damage dealt is the boss's hp at entry minus its current hp. For example, a boss
        // entering at 10000 with 7500 left shows 2500.
        var sumDamage = boss.Unit.entry_hp - BattleECS.ECS.GetParam(boss, BuffType.hp);
        SumDamage.SetValues(sumDamage);
    }

    public void OnTrumpSkill1Click()
    {
        //禁用状态下按钮无效（自动状态下可用）
        if (BattleECS.ECS.PublicStatus.status != Com_PublicStatus.Type.Wait)
            return;

        var trumpEntity = BattleECS.ECS.EntityManager.trumps[0];
        // Fires only for a trump with skills whose hp has drained to 0 or below, outside pause,
        // while the battle is still running.
        if (trumpEntity != null && trumpEntity.Skills.Count > 0 &&
            BattleECS.ECS.GetParam(trumpEntity, BuffType.hp) <= 0 &&
            !GameOption.BattlePause && BattleECS.ECS.Winner.status == Com_Winner.Status.Battling)
        {
            trumpEntity.Skills[Com_SkillTrigger.SkillActivityType.none][0].IsWaitDone = true;
            // Resetting hp to max restarts the charge, so BattleTrumpUI's mask fills again and its
            // button locks.
            trumpEntity.Unit.values[BuffType.hp] = trumpEntity.Unit.hp_max;
            BattleECS.ECS.UISystem.ChangePower(trumpEntity);
            SetBtnEnabled(false);
        }
    }

    public void OnTrumpSkill2Click()
    {
        //禁用状态下按钮无效（自动状态下可用）
        if (BattleECS.ECS.PublicStatus.status != Com_PublicStatus.Type.Wait)
            return;

        var trumpEntity = BattleECS.ECS.EntityManager.trumps[1];
        if (trumpEntity != null && trumpEntity.Skills.Count > 0 &&
            BattleECS.ECS.GetParam(trumpEntity, BuffType.hp) <= 0 &&
            !GameOption.BattlePause && BattleECS.ECS.Winner.status == Com_Winner.Status.Battling)
        {
            trumpEntity.Skills[Com_SkillTrigger.SkillActivityType.none][0].IsWaitDone = true;
            trumpEntity.Unit.values[BuffType.hp] = trumpEntity.Unit.hp_max;
            BattleECS.ECS.UISystem.ChangePower(trumpEntity);
            SetBtnEnabled(false);
        }
    }

    void Update()
    {
        TimeDown.text = ((int) (BattleECS.ECS.Stage.battleTimeDown)).ToString();
    }

    public void __BattleResultViewOpen()
    {
        UnityEngineExtensions.SetActiveEx(this.gameObject, false);
    }

    public void SetGroupIndex(int cur, int max)
    {
        Group.text = cur.ToString();
        GroupMax.text = max.ToString();
    }

    public void OnOptionClick()
    {
        ViewController.Navigation.OpenViewAsync<BattleOptionView>(false);
    }

    public void OnPauseClick(bool v)
    {
        //禁用状态下按钮无效（自动状态下可用）
        if (BattleECS.ECS.PublicStatus.status != Com_PublicStatus.Type.Wait &&
            BattleECS.ECS.PublicStatus.status != Com_PublicStatus.Type.Cutin)
            return;

        GameOption.BattlePause = v;
    }

    public void OnSpeedClick(bool v)
    {
        GameOption.BattleSpeedLevel = v ? 1 : 0;
        GameOption.LastBattleSpeedLevel = GameOption.BattleSpeedLevel;
    }

    public void OnAutoClick(bool v)
    {
        //禁用状态下按钮无效（自动状态下可用）
        if (BattleECS.ECS.PublicStatus.status != Com_PublicStatus.Type.Wait &&
            BattleECS.ECS.PublicStatus.status != Com_PublicStatus.Type.Cutin)
            return;

        GameOption.BattleAuto = v;
    }
    
    private void UpdateRepeat()
    {
        if (BattleHelper.NextRepeatStop)
        {
            RepeatStop.SetActiveEx(true);
            RepeatResume.SetActiveEx(false);
        }
        else
        {
            RepeatStop.SetActiveEx(false);
            RepeatResume.SetActiveEx(true);
            // Shows one less than RepeatBattle, so with 3 stored the counter reads 2.
            RepeatCount.SetValues(BattleHelper.RepeatBattle-1);
        }
    }
    public void OnStopRepeatClick()
    {
        // Setting the flag makes UpdateRepeat show RepeatStop and hide RepeatResume with its
        // counter.
        BattleHelper.NextRepeatStop = true;
        UpdateRepeat();
    }

    public void OnResumeRepeatClick()
    {
        BattleHelper.NextRepeatStop = false;
        UpdateRepeat();
    }
}
