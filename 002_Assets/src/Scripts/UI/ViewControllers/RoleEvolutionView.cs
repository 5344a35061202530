/// <summary>
/// 角色进化: 消耗进化材料, 提升等级上限
/// </summary>
public class RoleEvolutionView : ViewController
{
    public UIText RoleName;
    public UIText MaxLevelText;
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

    public void SetModel(RoleModel model)
    {
        _model = model;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        RoleName.text = _model.Config.role_name;
        MaxLevelText.text = _model.level + "/" + _model.max_level;
        // The cost is looked up by config id and current star. A null cost, or a role whose level
        // cannot evolve, disables confirm.
        Cost cost = RoleEupConfig.Get(_model.config_id, _model.star);
        ShowCost(CostIcons, cost);
        ConfirmBtn.SetEnabled(cost != null && _model.CanEvolutionLevel);
    }

    /// <summary>
    /// 消耗图标: 道具显示数量与持有, 货币只显示数量, 多出的图标隐藏
    /// </summary>
    public static void ShowCost(ItemIconNew[] icons, Cost cost)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            // Icon i shows cost entry i. Icons past the end of the cost, or every icon when cost
            // is null, get a null unit.
            CRUnit unit = cost != null && i < cost.Count ? cost[i] : null;
            // Non-item units such as currencies go through SetModelRes with only their type and
            // amount. Item units and null units both go to SetRoleEvolution. This method is shared
            // with RoleBreakView.
            if (unit != null && unit.type != CRUnit.Type.item)
            {
                icons[i].gameObject.SetActiveEx(true);
                icons[i].SetModelRes(null, unit.type, unit.num);
            }
            else
            {
                icons[i].SetRoleEvolution(unit);
            }
        }
    }

    public void OnClickConfirm()
    {
        RoleRequest.RoleEvolution(_model);
    }

    /// <summary>
    /// On success, shows the first entry of RoleRequest.Infos as a change tip and closes, so Infos
    /// must hold at least one entry.
    /// </summary>
    public void __Role_Evolution()
    {
        TextChangedView.AddChangedAndShow(RoleRequest.Infos[0]);
        OnCloseClick();
    }
}
