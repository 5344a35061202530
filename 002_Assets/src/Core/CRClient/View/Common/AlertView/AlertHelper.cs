/*
 * Static entry points that open alert dialogs through ViewController.Navigation.OpenViewAsync and
 * configure them in the open callback, so settings are applied only after the view has loaded.
 * Message, question, cost, reward and battle-count dialogs use AlertView or AlertRewardView. The
 * message array carries the title first and the body second, with an empty string where a slot is
 * unused. A second group drives startup: it shows the update view, starts the asset update,
 * switches to login when the update ends, and sends errors back to the startup scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 弹出对话框的入口
/// </summary>
public static class AlertHelper
{
    #region 普通对话框
    /// <summary>
    /// 仅确认的提示
    /// </summary>
    public static void Open(string msg, AlertTrueCallback callback = null)
    {
        // The message goes in the second slot with an empty first slot, the same layout the other
        // overloads use for title and body.
        Open(AlertBtnType.Confirm, new string[] { string.Empty, msg }, callback);
    }

    public static void Open(int textId, AlertTrueCallback callback = null)
    {
        // Looks up the text id in TextConfig and shows the result as a confirm-only alert.
        Open(TextConfig.Tr(textId), callback);
    }

    public static void Open(AlertBtnType type, string[] msg, AlertTrueCallback okCallback = null, AlertTrueCallback cancelCallback = null)
    {
        ViewController.Navigation.OpenViewAsync<AlertView>(false, ret =>
        {
            (ret as AlertView).SetMessage(type, msg, okCallback, cancelCallback);
        });
    }

    public static void Open(AlertBtnType type, string[] msg, TextAnchor alignment, AlertTrueCallback okCallback = null, AlertTrueCallback cancelCallback = null)
    {
        ViewController.Navigation.OpenViewAsync<AlertView>(false, ret =>
        {
            AlertView view = ret as AlertView;
            // A confirm-only dialog passes okCallback in a later parameter of
            // SetMessageAndAlignment, with nulls in the ok and cancel slots; other types pass both
            // callbacks in the usual slots.
            if (type == AlertBtnType.Confirm)
            {
                view.SetMessageAndAlignment(type, msg, alignment, null, null, okCallback);
            }
            else
            {
                view.SetMessageAndAlignment(type, msg, alignment, okCallback, cancelCallback);
            }
        });
    }

    /// <summary>
    /// 确定/取消的询问, yesText 替换确定按钮的文字
    /// </summary>
    public static void Ask(string msg, AlertTrueCallback okCallback, AlertTrueCallback cancelCallback = null, string yesText = null)
    {
        ViewController.Navigation.OpenViewAsync<AlertView>(false, ret =>
        {
            AlertView view = ret as AlertView;
            view.SetMessage(AlertBtnType.OkAndCancel, new string[] { string.Empty, msg }, okCallback, cancelCallback);
            // Applied after the message is set; a null or empty yesText keeps the button's
            // existing label.
            SetYesText(view, yesText);
        });
    }

    public static void Ask(string msg, TextAnchor alignment, AlertTrueCallback okCallback, AlertTrueCallback cancelCallback = null, string yesText = null)
    {
        ViewController.Navigation.OpenViewAsync<AlertView>(false, ret =>
        {
            AlertView view = ret as AlertView;
            view.SetMessageAndAlignment(AlertBtnType.OkAndCancel, new string[] { string.Empty, msg }, alignment, okCallback, cancelCallback);
            SetYesText(view, yesText);
        });
    }

    static void SetYesText(AbstractAlertView view, string yesText)
    {
        if (!string.IsNullOrEmpty(yesText))
        {
            view.BtnYesText.text = yesText;
        }
    }
    #endregion

    #region 消耗/奖励对话框
    /// <summary>
    /// 消耗道具的确认
    /// </summary>
    public static void OpenUsedCost(string title, string text, Cost cost, AlertTrueCallback okCallback, AlertTrueCallback cancelCallback = null)
    {
        // Same as OpenUsedCostAndBuy except for the button type, OkAndCancel instead of
        // OkOrBuyAndCancel.
        OpenCost(AlertBtnType.OkAndCancel, title, text, cost.Unit, okCallback, cancelCallback);
    }

    /// <summary>
    /// 消耗道具的确认, 不足时确定按钮变为购买
    /// </summary>
    public static void OpenUsedCostAndBuy(string title, string text, Cost cost, AlertTrueCallback okCallback, AlertTrueCallback cancelCallback = null)
    {
        OpenCost(AlertBtnType.OkOrBuyAndCancel, title, text, cost.Unit, okCallback, cancelCallback);
    }

    /// <summary>
    /// 消耗信仰的确认
    /// </summary>
    public static void OpenUsedFaith(string title, string text, int faith, AlertTrueCallback okCallback, AlertTrueCallback cancelCallback = null)
    {
        // Wraps the faith amount in a CRUnit so it goes through the same cost dialog, with the
        // buy-capable button type.
        CRUnit unit = new CRUnit();
        unit.type = CRUnit.Type.faith;
        unit.num = faith;
        OpenCost(AlertBtnType.OkOrBuyAndCancel, title, text, unit, okCallback, cancelCallback);
    }

    static void OpenCost(AlertBtnType type, string title, string text, CRUnit unit, AlertTrueCallback okCallback, AlertTrueCallback cancelCallback)
    {
        ViewController.Navigation.OpenViewAsync<AlertRewardView>(false, ret =>
        {
            AlertRewardView view = ret as AlertRewardView;
            // The title fills the first message slot, and the body text goes to SetData together
            // with the cost unit.
            view.SetMessage(type, new string[] { title, string.Empty }, okCallback, cancelCallback);
            view.SetData(text, unit, null);
        });
    }

    /// <summary>
    /// 奖励列表
    /// </summary>
    public static void OpenReward(List<RewardModel> rewards, string title, AlertTrueCallback callback = null)
    {
        ViewController.Navigation.OpenViewAsync<AlertRewardView>(false, ret =>
        {
            AlertRewardView view = ret as AlertRewardView;
            view.SetMessage(AlertBtnType.Confirm, new string[] { title, string.Empty }, callback);
            // The reward list is shown through LoginRewardItem with an empty caption, and the item
            // is then made visible.
            view.LoginRewardItem.SetData(string.Empty, rewards);
            view.LoginRewardItem.SetActiveEx(true);
        });
    }

    public static void OpenLoginReward(CRUnit unit, string title, string text, AlertTrueCallback callback)
    {
        ViewController.Navigation.OpenViewAsync<AlertRewardView>(false, ret =>
        {
            AlertRewardView view = ret as AlertRewardView;
            view.SetMessage(AlertBtnType.Confirm, new string[] { title, string.Empty }, callback);
            view.LoginRewardItem.SetData(text, unit);
            view.LoginRewardItem.SetActiveEx(true);
        });
    }

    /// <summary>
    /// 挑战次数有限的战斗确认
    /// </summary>
    public static void OpenBattleRemindg(string title, string text, int total, int surplus, AlertTrueCallback okCallback, string tips = null)
    {
        ViewController.Navigation.OpenViewAsync<AlertRewardView>(false, ret =>
        {
            AlertRewardView view = ret as AlertRewardView;
            // No cancel callback is passed; total and surplus go to the battle remind item, and a
            // null tips shows as empty text.
            view.SetMessage(AlertBtnType.OkAndCancel, new string[] { title, text }, okCallback);
            view.BattleRemindItem.SetData(total, surplus);
            view.BattleRemindItem.SetActiveEx(true);
            view.Tips.SetText(tips ?? string.Empty);
        });
    }

    /// <summary>
    /// 自动探索结束后的奖励
    /// </summary>
    public static void OpenAutoQuestReward()
    {
        if (RewardModel.NeedShow)
        {
            // Queued through ViewSequence rather than opened at once, and only when
            // RewardModel.NeedShow is set.
            ViewSequence.I.AddView<BatchRewardListView>(ViewHideType.None);
        }
    }

    /// <summary>
    /// 家园好友赠送的友情点
    /// </summary>
    public static void OpenHomeFriendlyReward()
    {
        // Shows the friendly-point gift only while the state is Show, and sets ShowEnd before
        // opening, so a repeated call returns early until the state is set to Show again.
        if (PlayerModel.friendlyShowState != FriendlyShowState.Show)
        {
            return;
        }
        PlayerModel.friendlyShowState = FriendlyShowState.ShowEnd;
        ViewController.Navigation.OpenViewAsync<AlertRewardView>(false, ret =>
        {
            AlertRewardView view = ret as AlertRewardView;
            view.SetMessage(AlertBtnType.Confirm, new string[] { string.Empty, string.Empty });
            view.LoginRewardItem.SetData(PlayerModel.friendlyTip, PlayerModel.FriendlyReward);
            view.LoginRewardItem.SetActiveEx(true);
        });
    }

    public static void OpenRechargeStoreView()
    {
        // Passes true to OpenViewAsync, as StartupJumpLogic does, whereas the dialogs pass false.
        ViewController.Navigation.OpenViewAsync<RechargeStoreView>(true);
    }
    #endregion

    #region 启动/更新流程
    /// <summary>
    /// 启动界面结束, 进入资源更新
    /// </summary>
    public static void StartupJumpLogic()
    {
        ViewController.Navigation.OpenViewAsync<UpdateView>(true);
    }

    /// <summary>
    /// 开始检查并更新资源
    /// </summary>
    public static void ExecuteAssetUpdateLogic()
    {
        AssetUpdateHelper.StartUpdate();
    }

    /// <summary>
    /// 资源和配置加载完成, 进入登录
    /// </summary>
    public static void ExecuteAssetUpdateFinishedLogic()
    {
        AssetUpdateHelper.UpdateState = AssetUpdateState.None;
        NavigateController.SwitchScene<LoginScene>();
    }

    /// <summary>
    /// 出错后提示并回到更新流程
    /// </summary>
    public static void ErrorToUpdate(string msg)
    {
        // The alert is told to change to the startup scene by its type name, carrying the message
        // in the body slot.
        ViewController.Navigation.OpenViewAsync<AlertView>(false, ret =>
        {
            (ret as AlertView).ChangeScene(typeof(StartupScene).Name, new string[] { string.Empty, msg });
        });
    }
    #endregion
}
