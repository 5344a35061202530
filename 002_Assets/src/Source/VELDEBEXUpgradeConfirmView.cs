/*
 * A dialog confirming a paid speed-up of the town level-up. It shows the cost against the player's
 * faith plus free faith and sends the request on confirm. It closes itself in __Town_QuickLvTown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

 
public class VELDEBEXUpgradeConfirmView : ViewController
{
    public UIText CostCount;
    public RectTransform AniTrans;
    BuildingConfig _config;
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }
    public void OnViewOpenBegan()
    {
        // Pops the panel to 1.1 scale over 0.1 seconds, then back to 1 over 0.08.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
    }
    public override void RefreshUI()
    {
        base.RefreshUI();
        int time = TownModel.User.next_level_time - GameTimeTool.ServerTime();
        // The cost is the remaining time divided by time_cost_rate, rounded up. 250 remaining at a
        // rate of 60 gives 4, then 5, because 4 times 60 is below 250.
        int cost = time / ConfigModel<GameConfigConfig>.User.time_cost_rate;
        if (cost * ConfigModel<GameConfigConfig>.User.time_cost_rate < time)
            cost += 1;
        CostCount.text = cost + " / " + (PlayerModel.faith + PlayerModel.faith_free);
    }
    public void OnConfirm()
    {
        TownRequest.TownQuickLevelUp();
    }
    void __Town_QuickLvTown(){
        OnCloseClick();
    }

    public void OnViewOpenEnded()
    {
    }

    public void OnViewCloseBegan()
    {
    }

    public void OnViewCloseEnded()
    {
    }
}
