/*
 * Currency cost cell that also shows an item icon and keeps the unit for its info view.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropCostItem : CurrencyCostItem
{
    public ItemIconNew Icon;//使用载具物品图标
    private CRUnit mCRUnit;

    public override void SetData(string text, Cost cost)
    {
        // The base method dispatches back into the CRUnit override below, which shows the icon;
        // the icon is then hidden again, so a Cost shows no icon.
        base.SetData(text, cost);
        Icon.SetActiveEx(false);
    }

    public override void SetData(string text, CRUnit unit)
    {
        mCRUnit = unit;
        base.SetData(text, unit);
        Icon.SetActiveEx(true);
        Icon.SetMapEventCrUnit(unit);
    }

    private void OnClickItemIconNew(object data)
    {
        CommonInfoViewHelper.OpenAssetInfoView(mCRUnit);
    }
}
