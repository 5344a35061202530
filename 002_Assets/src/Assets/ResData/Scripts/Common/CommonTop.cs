/*
 * Builds the shared top bar that shows the player's name, level, energy, Gold, Hun and XinYang
 * totals and handles back, home, energy, XinYang, settings and player-info buttons. RefreshUI runs
 * on Awake and on every OnEnable. It redraws all resource labels through __CommonResChange and
 * sets the energy countdown. Update polls PlayerModel.ap each frame so the energy slider follows
 * changes between refreshes. Each button handler first checks the guide tips text, and when it is
 * not empty it shows that text in an alert instead of acting.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 通用头部页面
/// </summary>
public class CommonTop : ViewController {
    public UIText PlayerName;
    public UIText PlayerLevel;
    public VELDEBEXButton EnergyPlus;
    public UIText Gold;
    public UIText Hun;
    public UIText XinYang;
    public VELDEBEXButton CountPlus;
    public VELDEBEXButton BtnBack;
    public VELDEBEXSlider EnergySlider;
    public GameObject EnergyTip;

    private string EnergyFormat = "{0}/{1}";
    /// <summary>
    /// Last ap value drawn on the slider. Starting at -1 makes the first __apchange redraw unless
    /// ap is itself -1.
    /// </summary>
    private int lastAp = -1;

    protected override void Awake() {
        base.Awake();
        RefreshUI();
    }
    protected override void OnDestroy() {
        base.OnDestroy();
    }

    public override void RefreshUI() {
        base.RefreshUI();

        __CommonResChange();
        var tips = EnergyTip.GetComponentInChildren<CoolDown>();
        // When energy is below max, the countdown ends at ap_updatetime plus one recovery period
        // per missing point, moved by the server offset. For example, ap_max 100, ap 97 and
        // ap_recovery 5 add 3 * 5 * 60 = 900 to ap_updatetime. At or above max, the tip shows the
        // CoolDown's FinishedText and EndTime is left unchanged.
        if (PlayerModel.ap < PlayerModel.ap_max) {
            var dvalue = PlayerModel.ap_max - PlayerModel.ap;
            tips.EndTime = PlayerModel.ap_updatetime + dvalue * ConfigModel<GameConfigConfig>.User.ap_recovery * 60 - GameTimeTool.ServerTimeOffset;
        } else {
            EnergyTip.GetComponentInChildren<VELDEBEXText>().text = tips.FinishedText;
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        RefreshUI();
    }

    /// <summary>
    /// 回到主界面
    /// </summary>
    public void OnGoHomeClick() {
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty) {
            AlertHelper.Open(UserModel<GuideModel, GuideConfig>.User.Tips);
        } else {
            TownModel.RestoreTownBuildingDatas();
            VELDEBEXTownHelper.Reset();
            NavigateController.SwitchState = SceneSwitchState.Normal;
            MainScene.SwitchToMain(false);
        }
    }
    /// <summary>
    /// 回退界面
    /// </summary>
    public void OnGoBackClick() {
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty) {
            AlertHelper.Open(UserModel<GuideModel, GuideConfig>.User.Tips);
            return;
        }

        // The name is read before any view is closed, so the TownView check and the OnCloseClick
        // event both refer to the view being left.
        string closeViewName = ViewController.Navigation.LastViewName;
        TownModel.RestoreTownBuildingDatas();
        if (closeViewName.Equals("TownView")) {
            // For TownView, the navigation state picks the return path. The first three cases
            // reset and go to main with true, the next two reset and jump back to the town, and
            // the last two jump back and then reopen the rank view. Any other state only restores
            // building data.
            switch (VELDEBEXTownHelper.NavigationState) {
                case TownNavigationState.None:
                    VELDEBEXTownHelper.Reset();
                    MainScene.SwitchToMain(true);
                    break;
                case TownNavigationState.MainToFriendTown:
                    VELDEBEXTownHelper.Reset();
                    MainScene.SwitchToMain(true);
                    break;
                case TownNavigationState.MainFriendTownToFriendTown:
                    VELDEBEXTownHelper.Reset();
                    MainScene.SwitchToMain(true);
                    break;
                case TownNavigationState.FriendTownToFriendTown:
                    VELDEBEXTownHelper.Reset();
                    VELDEBEXTownHelper.JumpToTown();
                    break;
                case TownNavigationState.TownToFriendTown:
                    VELDEBEXTownHelper.Reset();
                    VELDEBEXTownHelper.JumpToTown();
                    break;
                case TownNavigationState.TownProsperityToFriendTown:
                    VELDEBEXTownHelper.Reset();
                    VELDEBEXTownHelper.JumpToTown(ret3 => {
                        ViewController.Navigation.OpenViewAsync<VELDEBEXProsperityRankView>(false);
                    });
                    break;
                case TownNavigationState.TownBuildRankToFriendTown:
                    VELDEBEXTownHelper.Reset();
                    VELDEBEXTownHelper.JumpToTown(ret3 => {
                        ViewController.Navigation.OpenViewAsync<BuildingActivityRankView>(false, ret2 => {
                            // The current activity is read when the rank view finishes opening,
                            // not when back was pressed.
                            var act = ModelMgr.GetInstance().GetModel<OperateActivityData>().currAct;
                            var rankView = ret2 as BuildingActivityRankView;
                            rankView.SetActId(act.act_id, act.build_id);
                        });
                    });
                    break;
                default:
                    break;
            }
        } else {
            VELDEBEXTownHelper.Reset();
            // With one or no views on the stack, it switches to the main scene instead of closing
            // a view.
            if (ViewController.Navigation.viewCount <= 1) {

                MainScene.SwitchToMain(false);
            } else
                ViewController.Navigation.CloseView(1);
            // Sent only in the non-TownView path, with the closed view's name as the argument.
            Notification.SendEvent(Notification.SendType.OnlyActived, "OnCloseClick", closeViewName);
        }
    }

    /// <summary>
    /// 体力按下
    /// </summary>
    public void OnPowerDown() {
        // Press-and-hold on energy. The countdown end is recomputed from the current ap before the
        // tip is shown, with the same formula as RefreshUI and without the below-max check, and
        // OnPowerUp hides it.
        var dvalue = PlayerModel.ap_max - PlayerModel.ap;

        EnergyTip.GetComponentInChildren<CoolDown>().EndTime = PlayerModel.ap_updatetime + dvalue * ConfigModel<GameConfigConfig>.User.ap_recovery * 60 - GameTimeTool.ServerTimeOffset;

        EnergyTip.SetActiveEx(true);

    }
    /// <summary>
    /// 体力抬起
    /// </summary>
    public void OnPowerUp() {
        EnergyTip.SetActiveEx(false);
    }
    /// <summary>
    /// 点击增加体力
    /// </summary>
    public void OnClickEnergyPlus() {
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty) {
            AlertHelper.Open(UserModel<GuideModel, GuideConfig>.User.Tips);
        } else {
            ViewController.Navigation.OpenViewAsync<EnergyTipView>(false);
        }
    }
    /// <summary>
    /// 点击增加信仰
    /// </summary>
    public void OnClickXinYangPlus() {
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty) {
            AlertHelper.Open(UserModel<GuideModel, GuideConfig>.User.Tips);
        } else {
            AlertHelper.OpenRechargeStoreView();
        }
    }
    /// <summary>
    /// 点击设置按钮
    /// </summary>
    public void OnClickSettings() {
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty) {
            AlertHelper.Open(UserModel<GuideModel, GuideConfig>.User.Tips);
        } else {
            // Past the guide check, this handler only writes a log line.
            Utils.Log("OnClickSettings");
        }
    }
    /// <summary>
    /// 点击玩家信息
    /// </summary>
    public void OnClickPlayerInfo() {
        if (UserModel<GuideModel, GuideConfig>.User.Tips != string.Empty) {
            AlertHelper.Open(UserModel<GuideModel, GuideConfig>.User.Tips);
        } else {
            // After the switch completes, the view is given the local player's own model.
            ViewController.Navigation.SwitchView<FriendInfoView>(ret => {
                (ret as FriendInfoView).SetModel(FriendInfoModel.GetSelfModel());
            });
        }
    }

    private void __nicknamechange() {
        PlayerName.text = PlayerModel.nickname;
    }

    private void Update() {
        // Runs every frame, but __apchange rewrites the slider only when ap differs from lastAp.
        __apchange();
    }

    private void __apchange() {
        int ap = PlayerModel.ap;
        if (lastAp != ap) {
            int ap_max = PlayerModel.ap_max;
            // Only a change in ap triggers this redraw. A change in ap_max alone is not shown
            // until ap changes too.
            EnergySlider.SetProgressText(string.Format(EnergyFormat, ap, ap_max));
            // Fill is the fraction ap / ap_max, for example 30 of 120 gives 0.25.
            EnergySlider.SetFillAmount(ap * 1f / (ap_max));
            lastAp = ap;
        }
    }
    public void __levelchange() {
        int lev = PlayerModel.level;
    }
    public void __goldchange() {
        Gold.text = PlayerModel.gold.ToString();
    }
    private void __soulchange() {
        Hun.text = PlayerModel.soul.ToString();
    }
    private void __faithchange() {
        // XinYang shows faith plus faith_free, so both change handlers write the same sum.
        XinYang.text = (PlayerModel.faith + PlayerModel.faith_free).ToString();
    }
    private void __freefaithchange() {
        XinYang.text = (PlayerModel.faith + PlayerModel.faith_free).ToString();
    }

    /// <summary>
    /// Rewrites every resource label from PlayerModel in one pass. The level label is set here
    /// directly, because __levelchange only reads the level.
    /// </summary>
    public void __CommonResChange() {
        __nicknamechange();
        __apchange();
        __levelchange();
        __goldchange();
        __soulchange();
        __faithchange();

        PlayerLevel.text = PlayerModel.level.ToString();
    }

    private static Callback_Object ccw;
    private static Callback_Object ccx;
    private static Callback_Object ccy;
    private static Callback_Object ccz;
}
