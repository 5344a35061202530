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
        Cost cost = RoleEupConfig.Get(_model.config_id, _model.star);
        for (int i = 0; i < CostIcons.Length; i++)
        {
            CRUnit unit = cost != null && i < cost.Count ? cost[i] : null;
            if (unit != null && unit.type != CRUnit.Type.item)
            {
                CostIcons[i].gameObject.SetActiveEx(true);
                CostIcons[i].SetModelRes(null, unit.type, unit.num);
            }
            else
            {
                CostIcons[i].SetRoleEvolution(unit);
            }
        }
        ConfirmBtn.SetEnabled(cost != null && _model.CanEvolutionLevel);
    }

    public void OnClickConfirm()
    {
        RoleRequest.RoleEvolution(_model);
    }

    public void __Role_Evolution()
    {
        TextChangedView.AddChangedAndShow(RoleRequest.Infos[0]);
        OnCloseClick();
    }
}
