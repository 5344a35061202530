/*
 * Shows a trump's break screen: current stars and stats, a projected stat block for the next
 * break, its skills, the cost of that break, and a grid of same-kind trumps to pick one as
 * material. SetModel must be called before RefreshUI. RefreshUI first rebuilds the current and
 * next break configs and the material list, then fills each panel in turn. Tapping a cell stores
 * breakModelIndex, which gates the confirm button together with the resource check. Confirming
 * runs lock and helper checks and a dialog before the evolution request is sent, and
 * __Trump_Evolution clears the selection and opens the result view.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宠物突破View
/// </summary>
public class TrumpBreakView : ViewController, ITableViewDataSource
{
    public UIText TrumpName;
    public UIText BreakTimes;
    public TrumpIconNew Trump;

    public UIImage[] curStars;
    public UIImage[] nextStars;

    public UIText CurHp;
    public UIText NextHp;

    public UIText CurAtk;
    public UIText NextAtk;

    public UIText CurSpd;
    public UIText NextSpd;

    public GameObject NextBreakGo;
    public GameObject BreakTipGo;

    public UIText SkillName;
    public UIText SkillTime;
    public SkillIcon Skill;
    public UIText SkillDes1;
    public GameObject Skill2Go;
    public UIText SkillDes2;

    public GameObject AidSkillGo;
    public UIText AidSkillDes;
    public UIText AidSkillCount;
    public GameObject MasterSkillGo;
    public UIText MasterSkillDes;
    public UIText MasterSkillCount;

    public GameObject CostInfoGo;
    public UIImage Icon;
    public TableViewController Grid;
    public UIImage CostIcon;
    public UIText CostCount;
    public UIText ResHave;

    public VELDEBEXButton GrayBtn;

    public GameObject RightCantGo;

    public GameObject NoMatTip;
    /// <summary>
    /// The trump being broken, set by SetModel and read by every panel, so it must be non-null
    /// before RefreshUI runs.
    /// </summary>
    TrumpModel _model;
    /// <summary>
    /// Candidate materials from TrumpModel.GetSameForEvolution for this trump's config_id and id;
    /// their order defines the grid cell indices.
    /// </summary>
    List<TrumpModel> _models;
    /// <summary>
    /// Break configs for the current star and for star + 1. _nextBupCfg is null at the break limit,
    /// which hides the next-break block, the break tip and the cost info.
    /// </summary>
    TrumpBupConfig _curBupCfg, _nextBupCfg;
    /// <summary>
    /// Grid index of the chosen material, or -1 when none is chosen; the confirm button stays
    /// disabled while it is -1.
    /// </summary>
    int breakModelIndex = -1;

    /// <summary>
    /// ResHave uses the normal colour when the cost is affordable and red otherwise.
    /// </summary>
    string NormalFormat = "<color=#814C13>{0}</color>";
    string RedFormat = "<color=#F70000>{0}</color>";

    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override string ViewNameStr
    {
        get { return TextConfig.Tr(10000047); }
    }

    /// <summary>
    /// ResetData must run first, because every Set method and ShowCost read the configs and the
    /// material list that it rebuilds.
    /// </summary>
    public override void RefreshUI()
    {
        ResetData();
        base.RefreshUI();
        SetCurBreak();
        SetNextBreak();
        SetBupEffect();
        ShowCost();
    }

    void ResetData()
    {
        // Break config for the current star; SetCurBreak reads its star value with no null check.
        _curBupCfg = _model.Config.GetBup(_model.star);
        // There is no next break once star + 1 exceeds trump_bup. For example, trump_bup 5 and
        // star 5 gives 6 > 5, so the next config is null.
        if (_model.star + 1 > _model.Config.trump_bup)
            _nextBupCfg = null;
        else
            _nextBupCfg = _model.Config.GetBup(_model.star + 1);
        // Re-read on every refresh so the grid matches the current set of same-kind trumps.
        _models = TrumpModel.GetSameForEvolution(_model.config_id, _model.id);
    }

    void SetCurBreak()
    {
        Trump.SetModel(_model, TrumpSortType.Evo);
        TrumpName.text = _model.Config.trump_name;
        // Shows trump_bup, the configured break limit, rather than the current star.
        BreakTimes.text = _model.Config.trump_bup.ToString();
        for (int i = 0, max = curStars.Length; i < max; i++)
        {
            // Star slot i is lit while i is below the current config's star. For example, star 2
            // lights slots 0 and 1.
            curStars[i].spriteInfo = GameImageTool.GetStarIcon(i < _curBupCfg.star);
        }

        CurHp.text = _model.Hp.ToString();
        CurAtk.text = _model.Atk.ToString();
        CurSpd.text = _model.Spd.ToString();
    }

    void SetNextBreak()
    {
        // At the break limit the next-break block is hidden and nothing else in it is filled.
        if (_nextBupCfg == null)
        {
            NextBreakGo.SetActiveEx(false);
            return;
        }

        for (int i = 0, max = nextStars.Length; i < max; i++)
        {
            nextStars[i].spriteInfo = GameImageTool.GetStarIcon(i < _nextBupCfg.star);
        }

        TrumpConfig cfg = _model.Config;
        int hp = cfg.hp;
        int attack = cfg.attack;
        int speed = cfg.speed;
        int hpRate = 0;
        int attackRate = 0;
        int speedRate = 0;
        // Sums flat bonuses and per-mille rates over break configs 0 through the current star
        // inclusive; stars with no config are skipped.
        for (int i = 0; i <= _model.star; i++)
        {
            TrumpBupConfig bupCfg = cfg.GetBup(i);
            if (bupCfg != null)
            {
                hp += bupCfg.hp_up;
                hpRate += bupCfg.hp_rate;
                attack += bupCfg.attack_up;
                attackRate += bupCfg.attack_rate;
                speed += bupCfg.speed_up;
                speedRate += bupCfg.speed_rate;
            }
        }
        // Rates are in thousandths, so base hp 1000 with hpRate 150 gives 1000 * 1.15 = 1150. The
        // int cast drops any fraction.
        NextHp.text = ((int)(hp * (1 + hpRate * 0.001f))).ToString();
        NextAtk.text = ((int)(attack * (1 + attackRate * 0.001f))).ToString();
        NextSpd.text = ((int)(speed * (1 + speedRate * 0.001f))).ToString();
    }

    void SetBupEffect()
    {
        BreakTipGo.SetActiveEx(_nextBupCfg != null);
        SkillConfig skillConfig = ConfigModel<SkillConfig>.Get(_model.Config.skill_id);
        SkillName.text = skillConfig.skill_name;
        SkillDes1.text = skillConfig.description;
        SkillTime.text = $"{skillConfig.power}s";
        if (string.IsNullOrEmpty(skillConfig.description2))
        {
            Skill2Go.SetActiveEx(false);
        }
        else
        {
            Skill2Go.SetActiveEx(true);
            // The second description goes below the first one's parent, moved down by the first
            // text's preferred height plus an 8 unit gap, so a longer first description pushes it
            // further down.
            RectTransform skillDes1Rect = SkillDes1.transform.parent as RectTransform;
            RectTransform skillDes2Rect = Skill2Go.transform as RectTransform;
            skillDes2Rect.anchoredPosition = skillDes1Rect.anchoredPosition - Vector2.up * (SkillDes1.preferredHeight + 8f);
            SkillDes2.text = skillConfig.description2;
        }

        Skill.SetConfig(skillConfig);
        SubSkillConfig aidSubSkillConfig = null;
        SubSkillConfig masterSubSkillConfig = null;
        // Picks sub skills by skill_type: type 3 fills the master slot and type 4 the aid slot.
        // Other types and ids with no config are ignored, and when several match, the last one
        // wins.
        foreach (var item in _model.Config.SubSkillId)
        {
            SubSkillConfig subSkillConfig = ConfigModel<SubSkillConfig>.Get(item);
            if (subSkillConfig == null) continue;
            if (subSkillConfig.skill_type == 3)
            {
                masterSubSkillConfig = subSkillConfig;
            }
            else if (subSkillConfig.skill_type == 4)
            {
                aidSubSkillConfig = subSkillConfig;
            }
        }
        if (aidSubSkillConfig != null)
        {
            AidSkillGo.SetActiveEx(true);
            AidSkillDes.text = aidSubSkillConfig.description;
        }
        else
        {
            AidSkillGo.SetActiveEx(false);
        }
        if (masterSubSkillConfig != null)
        {
            MasterSkillGo.SetActiveEx(true);
            MasterSkillDes.text = masterSubSkillConfig.description;
        }
        else
        {
            MasterSkillGo.SetActiveEx(false);
        }
    }

    void ShowCost()
    {
        // The no-material tip depends only on whether the candidate list is empty, whatever the
        // break limit.
        NoMatTip.SetActiveEx(_models.Count == 0);

        // At the break limit the cost area is hidden and the cannot-break marker is shown; the
        // grid is not reloaded in this branch.
        if (_nextBupCfg == null)
        {
            Icon.enabled = false;

            CostInfoGo.SetActiveEx(false);
            RightCantGo.SetActiveEx(true);
        }
        else
        {
            Icon.enabled = true;
            Icon.spriteInfo = _model.Config.GetIconBig();
            CostInfoGo.SetActiveEx(true);
            // The cost comes from the current star's break config, the same star used for the lit
            // icons.
            CRUnit cr = _model.Config.GetBup(_model.star).Cost.Unit;
            CostIcon.spriteInfo = cr.GetIcon();
            CostCount.text = cr.num.ToString();
            bool haveEnough = cr.HaveEnough();
            // The text shows the player's soul amount, in red when HaveEnough fails.
            ResHave.SetText(haveEnough ? NormalFormat : RedFormat, PlayerModel.soul);
            // Enabled only when the resources suffice and a material is selected.
            GrayBtn.SetEnabled(haveEnough && breakModelIndex > -1);
            Grid.Reload();
        }
    }

    /// <summary>
    /// Stores the trump to break and builds its material list in advance; RefreshUI builds the list
    /// again.
    /// </summary>
    public void SetModel(TrumpModel model)
    {
        _model = model;
        _models = TrumpModel.GetSameForEvolution(_model.config_id, _model.id);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // Clears the highlight on the previously chosen cell with no click audio, then highlights
        // the new cell with audio.
        if (breakModelIndex > -1)
        {
            (Grid.GetCell(breakModelIndex) as TrumpIconNew).SetSelectState(false, false);
        }
        breakModelIndex = cell.Index;
        (cell as TrumpIconNew).SetSelectState(true, true);
        // Re-checks the button now that a material is chosen, using the current break config's
        // Cost.HaveEnough.
        GrayBtn.SetEnabled(_model.Config.GetBup(_model.star).Cost.HaveEnough());
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _models.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(145, 145);
    }

    /// <summary>
    /// Fills a cell from _models by its index and restores the highlight if it is the selected
    /// index.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        TrumpIconNew trumpIcon = cell as TrumpIconNew;
        TrumpModel trumpModel = _models[cell.Index];
        trumpIcon.SetModel(trumpModel, TrumpSortType.Evo);
        trumpIcon.SetFormTag(trumpModel);
        trumpIcon.SetSelectState(breakModelIndex == cell.Index, false);
    }

    public void OnClickConfirm()
    {
        // Locked or helper materials are refused with a message. A material above star 0 goes
        // through TrumpBreakConfirmView.CheckBreak, and any other through a plain OK/Cancel alert;
        // both paths end in ConfirmToBreak.
        TrumpModel model = _models[breakModelIndex];
        if (model.is_lock)
        {
            TextChangedView.AddChangedAndShow(10200111.Tr());
            return;
        }
        if (PlayerModel.IsHelperTrump(model))
        {
            TextChangedView.AddChangedAndShow(10200110.Tr());
            return;
        }
        if (model.star > 0)
        {
            ViewController.Navigation.OpenViewAsync<TrumpBreakConfirmView>(false, (ret) =>
             {
                 TrumpBreakConfirmView trumpBreakConfirmView = ret as TrumpBreakConfirmView;
                 trumpBreakConfirmView.CheckBreak(model, ConfirmToBreak);
             });
            return;
        }
        AlertHelper.Open(AlertBtnType.OkAndCancel, new string[] { 10101009.Tr(), 10102002.Tr() }, ConfirmToBreak);
    }

    void ConfirmToBreak()
    {
        // Sends the target trump's id together with the selected material's id.
        TrumpRequest.TrumpEvolution(_model.id, _models[breakModelIndex].id);
    }

    public void __Trump_Evolution()
    {
        // Clearing the selection makes the next refresh start with no highlighted cell and a
        // disabled confirm button.
        breakModelIndex = -1;
        ViewController.Navigation.OpenViewAsync<TrumpBreakResultView>(false, (ret) =>
        {
            TrumpBreakResultView trumpBreakResultView = ret as TrumpBreakResultView;
            // Passes one less than the model's current star to the result view.
            trumpBreakResultView.SetTrumpInfo(_model.star - 1);
        });
    }
}
