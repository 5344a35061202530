/*
 * Entry screen for the memory lottery. CheckNetwork requests the memory list; once it returns, the
 * view keeps the first MemoryLotteryModel and shows the buttons, and both draw methods return
 * early until then. Each draw opens a cost confirmation and sends the lottery request only after
 * the player confirms, with type 2 for gold (Cost1) or 1 for faith (Cost).
 */
using UnityEngine;
using DG.Tweening;

public class MemoryLotteryView : ViewController
{
    public GameObject btns;

    MemoryLotteryModel model;

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.NeedCommonView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.Top;
        }
    }

    public override string ViewNameStr
    {
        get
        {
            return "#$HubView_Button_Memory$#";
        }
    }

    private void Start()
    {

    }

    public override void CheckNetwork()
    {
        base.CheckNetwork();
        LotteryRequest.GetMemoryList(() =>
        {
            model = UserModel<MemoryLotteryModel, MemoryGroupConfig>.First();
            btns.SetActiveEx(true);
        });
    }

    public void LotteryByGold()
    {
        if (model == null)
            return;
        AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10200081), model.Config.Cost1, () =>
        {
            LotteryRequest.LotteryMemory(model.id, 2);
        });
    }

    public void LotteryByFaith()
    {
        if (model == null)
            return;
        // Unlike the gold draw, this dialog also offers to buy the currency.
        AlertHelper.OpenUsedCostAndBuy(TextConfig.Tr(10101004), TextConfig.Tr(10200081), model.Config.Cost, () =>
        {
            LotteryRequest.LotteryMemory(model.id, 1);
        });
    }

    /// <summary>
    /// Switches to the scene that plays the draw result.
    /// </summary>
    void __lottery_Memory()
    {
        NavigateController.SwitchScene<MemoryLotteryScene>(true);
    }
}
