/*
 * Fills the ranked-match limit cell with two localized labels and the total and remaining counts.
 */
using UnityEngine;

public class BattleRemindItem : TableViewCell
{

    public UIText VELDEBEXTotalText;//排位赛次数上限
    public UIText VELDEBEXSurplusText;//排位赛今日剩余
    public UIText VELDEBEXTotalTimeText;//排位赛次数上限
    public UIText VELDEBEXSurplusTimeText;//排位赛今日剩余

    public void SetData(int total,int surplus)
    {
        VELDEBEXTotalText.text = TextConfig.Tr(10102018);
        VELDEBEXSurplusText.text = TextConfig.Tr(10102019);
        VELDEBEXTotalTimeText.text = total.ToString();
        VELDEBEXSurplusTimeText.text = surplus.ToString();
    }

}
