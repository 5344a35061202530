/*
 * Cell that shows one CRUnit cost: its icon, the amount needed and the amount held. A null unit
 * hides InfoGo instead. CostCount and CurrentCount are optional labels and are filled only when
 * assigned. ShowInfo opens a different info view depending on the unit type.
 */
using UnityEngine;

public class CostItemIcon : TableViewCell
{
    public GameObject InfoGo;
    public UIImage Icon;
    public UIText CostCount;
    public UIText CurrentCount;
    private CRUnit _unit;

    public void SetItemCost(CRUnit itemConfig)
    {
        _unit = itemConfig;
        if (_unit == null)
        {
            SetDefault();
        }
        else
        {
            SetConfig();
        }
    }

    private void SetConfig()
    {
        Icon.spriteInfo = _unit.GetIcon();
        if (CostCount != null)
        {
            CostCount.text = _unit.num.ToString();
        }
        if (CurrentCount != null)
        {
            CurrentCount.text = "/"+ _unit.GetMax();
            // The held amount turns red when HaveEnough reports false for 1.
            if (!_unit.HaveEnough(1))
            {
                CurrentCount.text = "<color=red>/" + _unit.GetMax() + "</color>";
            }
        }
    }

    private void SetDefault()
    {
        InfoGo.SetActiveEx(false);
    }

    public void ShowInfo()
    {
        // Item units open their item config's info view, and every other type goes to the asset
        // info view.
        if (_unit.type == CRUnit.Type.item)
        {
            _unit.GetItemConfig().OpenInfoView();
        }
        else
        {
            CommonInfoViewHelper.OpenAssetInfoView(_unit);
        }
    }
}
