using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a cost confirmation: an item cost uses PropCostItem in a 600×520 panel, any other cost
/// uses CurrencyCostItem in a 600×400 panel. A red shortage warning and optional extra tips are
/// written to the Tips text.
/// </summary>
public class AlertRewardView : AbstractAlertView
{
    public RectTransform RootRect;
    public PropCostItem PropCostItem;
    public BattleRemindItem BattleRemindItem;
    public LoginRewardItem LoginRewardItem;
    public CurrencyCostItem CurrencyCostItem;
    public UIText Tips;
    private Vector3 RectVector3 = new Vector3(600f,400f);

    public override void SetMessage(AlertBtnType type, string[] msg, AlertTrueCallback okCallback = null, AlertTrueCallback canelCallback = null, AlertTrueCallback confirmCallback = null)
    {
        base.SetMessage(type, msg, okCallback, canelCallback, confirmCallback);
    }

    public void SetData(string text, Cost cost,string tips)
    {
        SetData(text, cost.Unit, tips);
    }

    public void SetData(string text, CRUnit unit,string tips)
    {
        if (unit == null)
        {
            // A null unit leaves the view exactly as it was.
            return;
        }
        mCRUnit = unit;
        if (unit.type == CRUnit.Type.item)
        {
            RectVector3.y = 520;
            RootRect.sizeDelta = RectVector3;
            PropCostItem.SetData(text, unit);
            PropCostItem.SetActiveEx(true);
        }
        else
        {
            RectVector3.y = 400;
            RootRect.sizeDelta = RectVector3;
            CurrencyCostItem.SetData(text, unit);
            CurrencyCostItem.SetActiveEx(true);
            // In the buy-and-cancel layout, a currency the player lacks relabels the yes button
            // with text 10103001.
            if (mBtnType == AlertBtnType.OkOrBuyAndCancel && !unit.HaveEnough(1))
            {
                BtnYesText.text = TextConfig.Tr(10103001);
            }
        }

        if (!unit.HaveEnough(1))
        {
            var message = TextConfig.Tr(10200099, unit.GetName());
            message = string.Format("<color=red>{0}</color>", message);
            Tips.SetText(message);
        }

        if (!string.IsNullOrEmpty(tips))
        {
            // Extra tips go on a new line after any shortage warning, or stand alone when Tips is
            // empty.
            var message = (string.IsNullOrEmpty(Tips.text)?tips:(Tips.text+"\n"+tips));
            Tips.text = message;
        }
    }
}
