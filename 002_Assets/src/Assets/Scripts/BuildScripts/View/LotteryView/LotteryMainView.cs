/*
 * Shows one gacha pool from LotteryModel.LotteryList with its single and multi draw buttons.
 * SetModel picks the pool, finds its type-1 actions by group_id and sets up the buttons. The click
 * handlers pass those actions to the static Draw, which opens a cost confirmation whose callbacks
 * send the draw request. The draw result handlers then switch to LotteryScene. Index is static, so
 * the chosen pool outlives this view.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 抽卡主界面: 显示所选卡池, 单抽/十连按钮, 概率说明
/// </summary>
public class LotteryMainView : ViewController
{
    /// <summary>
    /// 当前卡池在 LotteryModel.LotteryList 中的序号
    /// </summary>
    public static int Index = 0;

    public UIText Name;
    public UIImage Bg;
    public LotteryButtonItem OneButton;
    public LotteryButtonItem TenButton;

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }
    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public LotteryModel Model { get; private set; }

    /// <summary>
    /// 本卡池的单抽、十连扭蛋 (pool_ids 一个为单抽, 多个为十连)
    /// </summary>
    public GachaActionConfig OneAction { get; private set; }
    public GachaActionConfig TenAction { get; private set; }

    public void SetModel(int index)
    {
        // An out-of-range index is ignored, leaving the previous Model and buttons as they were.
        if (index < 0 || index >= LotteryModel.LotteryList.Count)
        {
            return;
        }
        Index = index;
        Model = LotteryModel.LotteryList[index];
        Name.text = Model.name;
        Bg.spriteInfo = Model.Config.GetCellIcon();

        // Both actions are reset first, so a pool without a matching action hides its button
        // instead of keeping the previous pool's action.
        OneAction = null;
        TenAction = null;
        foreach (KeyValuePair<int, GachaActionConfig> pair in ConfigModel<GachaActionConfig>.Datas)
        {
            GachaActionConfig act = pair.Value;
            if (act.group_id != Model.group_id || act.type != 1)
            {
                continue;
            }
            // Exactly one pool id marks the single draw, and any other count fills TenAction; if
            // several actions match one slot, the last one met in Datas order wins.
            if (act.GetPoolNum() == 1)
            {
                OneAction = act;
            }
            else
            {
                TenAction = act;
            }
        }
        SetButton(OneButton, OneAction);
        SetButton(TenButton, TenAction);
    }

    void SetButton(LotteryButtonItem button, GachaActionConfig act)
    {
        // The button is hidden when the pool has no such action; SetModel also receives whether
        // the draw limit is reached.
        button.SetActiveEx(act != null);
        if (act != null)
        {
            button.SetModel(act, UsedUp(act));
        }
    }

    /// <summary>
    /// 已达到总抽取次数上限
    /// </summary>
    public static bool UsedUp(GachaActionConfig act)
    {
        int used;
        // A max_action_num of zero or less means no limit, and an action with no recorded use is
        // never used up; e.g. max 10 with 10 used gives true, with 9 used gives false.
        return act.max_action_num > 0 && LotteryModel.LotteryUsed.TryGetValue(act.action_id, out used) && used >= act.max_action_num;
    }

    public void OnGetOneClick()
    {
        Draw(OneAction);
    }

    public void OnGetTenClick()
    {
        Draw(TenAction);
    }

    /// <summary>
    /// 抽卡: 够付 Cost0 时用道具, 否则付 Cost (信仰可购买), 都不够时提示
    /// </summary>
    public static void Draw(GachaActionConfig act)
    {
        // Null or exhausted actions do nothing, so the buttons can call this without their own
        // checks.
        if (act == null || UsedUp(act))
        {
            return;
        }
        // The action id is stored on LotteryRequest before any dialog opens.
        LotteryRequest.action_id = act.action_id;
        // In the branches below, 0 shows a message, 2 pays Cost0 through the ByItem requests, and
        // any other value pays Cost.
        int type = act.GetCost();
        if (type == 0)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200027));
        }
        else if (act.GetPoolNum() == 1)
        {
            // Single-draw branch, chosen by GetPoolNum() == 1, the same test SetModel uses to fill
            // OneAction.
            if (type == 2)
                AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost0, LotteryRequest.Get1ByItem);
            else
                AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost, LotteryRequest.Get1);
        }
        else
        {
            if (type == 2)
                AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost0, LotteryRequest.Get10ByItem);
            else
                AlertHelper.OpenUsedCost(TextConfig.Tr(10101004), TextConfig.Tr(10102006), act.Cost, LotteryRequest.Get10);
        }
    }

    /// <summary>
    /// 概率说明
    /// </summary>
    public void OnProbabilityClick()
    {
        // Uses the first GachaProbConfig in Datas order whose gacha_group_id matches the pool;
        // when none matches, no view opens.
        GachaProbConfig config = null;
        foreach (KeyValuePair<int, GachaProbConfig> pair in ConfigModel<GachaProbConfig>.Datas)
        {
            if (pair.Value.gacha_group_id == Model.group_id)
            {
                config = pair.Value;
                break;
            }
        }
        if (config == null)
        {
            return;
        }
        // The view opens asynchronously, so the config is passed in the completion callback once
        // the instance exists.
        Navigation.OpenViewAsync<LotteryProbabilityView>(false, ret =>
        {
            (ret as LotteryProbabilityView).SetConfig(config);
        });
    }

    // 抽卡结果回来: 去召唤演出场景 (演出结束回到主场景的结果界面)
    public void __Lottery_GetOne() { ToLotteryScene(); }
    public void __Lottery_GetOneByItem() { ToLotteryScene(); }
    public void __Lottery_GetTen() { ToLotteryScene(); }
    public void __Lottery_GetTenByItem() { ToLotteryScene(); }

    void ToLotteryScene()
    {
        // SwitchState is already MainToLottery when SwitchScene is called.
        NavigateController.SwitchState = SceneSwitchState.MainToLottery;
        NavigateController.SwitchScene<LotteryScene>(true);
    }
}
