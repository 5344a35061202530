/*
 * Level-up dialog where the player picks a target level from one above the current level up to
 * max_level and pays soul, which is converted to experience. NeedExp asks the role model for the
 * experience needed to reach the target level, and NeedSoul divides that by
 * ConstConfig.SoulToExpRatio, rounding up. After a strengthen, the view closes if the role can no
 * longer strengthen; otherwise it resets the target to the next level.
 */
using UnityEngine;

/// <summary>
/// 角色强化: 消耗灵数换取经验, 提升到目标等级
/// </summary>
public class RoleStrengthenView : ViewController
{
    public UIText RoleName;
    public UIText LevelText;
    public UIText TargetLevelText;
    public UIText SoulCost;
    public UIText SoulHave;
    public VELDEBEXButton ConfirmBtn;

    private RoleModel _model;
    private int _targetLevel;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public void SetModel(RoleModel model)
    {
        _model = model;
        // For a role already at max level, level + 1 is clamped down to max_level.
        _targetLevel = Mathf.Min(model.level + 1, model.max_level);
    }

    private int NeedExp
    {
        get { return _model.NeedExpToNextLevel(_targetLevel); }
    }

    private int NeedSoul
    {
        // Float division keeps the fraction: with 250 exp and a ratio of 100 this gives 2.5, which
        // rounds up to 3 soul instead of truncating to 2.
        get { return Mathf.CeilToInt(NeedExp / (float)ConstConfig.SoulToExpRatio); }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        RoleName.text = _model.Config.role_name;
        LevelText.text = _model.level + "/" + _model.max_level;
        TargetLevelText.text = _targetLevel.ToString();
        SoulCost.text = NeedSoul.ToString();
        SoulHave.text = PlayerModel.soul.ToString();
        // Confirm needs a positive amount of experience to gain and at least NeedSoul soul in
        // hand.
        ConfirmBtn.SetEnabled(NeedExp > 0 && PlayerModel.soul >= NeedSoul);
    }

    public void OnAddClick()
    {
        _targetLevel = Mathf.Min(_targetLevel + 1, _model.max_level);
        RefreshUI();
    }

    public void OnSubClick()
    {
        // Sub never takes the target below one above the current level.
        _targetLevel = Mathf.Max(_targetLevel - 1, _model.level + 1);
        RefreshUI();
    }

    public void OnMaxClick()
    {
        _targetLevel = _model.max_level;
        RefreshUI();
    }

    public void OnClickConfirm()
    {
        RoleRequest.RoleStrength(_model, NeedSoul, NeedExp);
    }

    public void __Role_Strengthen()
    {
        if (!_model.CanStrength)
        {
            OnCloseClick();
            return;
        }
        _targetLevel = Mathf.Min(_model.level + 1, _model.max_level);
        RefreshUI();
    }
}
