/// <summary>
/// 角色突破: 消耗材料提升属性
/// </summary>
public class RoleBreakView : ViewController
{
    public UIText RoleName;
    public UIText BrokeText;
    public UIText HpUp;
    public UIText AtkUp;
    public UIText SpdUp;
    public ItemIconNew[] CostIcons;
    public VELDEBEXButton ConfirmBtn;

    private RoleModel _model;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.TopLeft; }
    }

    /// <summary>
    /// SetModel must run before RefreshUI, which reads _model without a null check.
    /// </summary>
    public void SetModel(RoleModel model)
    {
        _model = model;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        RoleName.text = _model.Config.role_name;
        BrokeText.text = _model.broke + "/" + _model.MaxBrokenTimes;
        // The break stats row is looked up by config id and current broke count only while the
        // role can still break through. Otherwise bup is null, which blanks the three stat texts,
        // passes a null cost to ShowCost and disables confirm.
        RoleBupConfig bup = _model.CanBreakthrough ? RoleBupConfig.Get(_model.config_id, _model.broke) : null;
        HpUp.text = bup != null ? "+" + bup.hp_up : string.Empty;
        AtkUp.text = bup != null ? "+" + bup.attack_up : string.Empty;
        SpdUp.text = bup != null ? "+" + bup.speed_up : string.Empty;
        RoleEvolutionView.ShowCost(CostIcons, bup != null ? bup.Cost : null);
        ConfirmBtn.SetEnabled(bup != null);
    }

    public void OnClickConfirm()
    {
        RoleRequest.BrokeThrough(_model);
    }

    /// <summary>
    /// After a break, closes the view once the role can break no further; otherwise it redraws for
    /// the next break.
    /// </summary>
    public void __Role_Broke()
    {
        if (!_model.CanBreakthrough)
        {
            OnCloseClick();
            return;
        }
        RefreshUI();
    }
}
