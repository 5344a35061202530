/*
 * Acts as the battle scene's top view, holding the effect and UI subviews. Result buttons record
 * which choice the player made in click_index and forward the click to the ECS progress. The
 * routing happens later: a finish method such as __Quest_QuestFinish or __BossAct_EndFight reads
 * click_index and picks the next scene, so the index must be set before that method runs. For
 * quest battles with a repeat count above 1, BattleRepeat restarts the same event and decrements
 * the count instead of leaving. Boss fights and the return to the quest map each have their own
 * finish paths.
 */
using UnityEngine;

public class BattleView : ViewController {
    public BattleEffectView EffectView;
    public BattleUIView UIView;

    /// <summary>
    /// 0 means no button was pressed; 1 skips victory, 2 skips defeat, 3 to 5 are the three defeat
    /// shortcuts, and 100 routes to __Quest_Map.
    /// </summary>
    public int click_index = 0;

    private void Start() {

    }
    public void Preload(bool begin) {
        EffectView.Preload(begin);
    }

    /// <summary>
    /// 专门用来把结算画面打断的，用于规避掉一些特定需求
    /// </summary>
    public void __BattleResultViewOpen() {

        //关闭Spine和Battle音效
        this.gameObject.SetActiveEx(false);
        BattleECS.ECS.Screen.gameObject.SetActiveEx(false);
    }

    public void OnSkipVictoryClick() {

        // The index is recorded before forwarding, so the later finish call knows this was the
        // victory skip.
        click_index = 1;
        BattleECS.ECS.Progress.OnBattleWinClick();

    }

    public void OnSkipFaildClick() {

        click_index = 2;
        BattleECS.ECS.Progress.OnBattleLoseClick();
    }

    public void OnFaild1Click() {

        click_index = 3;
        BattleECS.ECS.Progress.OnBattleLoseClick();
    }

    public void OnFaild2Click() {

        click_index = 4;
        BattleECS.ECS.Progress.OnBattleLoseClick();
    }

    public void OnFaild3Click() {

        click_index = 5;
        BattleECS.ECS.Progress.OnBattleLoseClick();
    }
    /// <summary>
    /// 关闭后执行的表现
    /// </summary>
    public void __Quest_QuestFinish() {

        switch (click_index) {


            case 1: //跳过胜利画面

                // Example: with RepeatBattle at 3 and NextRepeatStop false, the battle repeats;
                // once the count is down to 1, the result view opens with RepeatBattleReward
                // cleared.
                if(BattleHelper.Type == BattleHelper.BattleType.QuestBattle && BattleHelper.RepeatBattle > 1 && !BattleHelper.NextRepeatStop) { //是来自战斗的自动战斗

                    //继续自动战斗
                    BattleRepeat();

                }else {
                    BattleHelper.RepeatBattleReward = null;
                    Navigation.OpenViewAsync<BattleResultView>();
                }
                break;
            case 2://跳过失败画面

                // A lost battle repeats only when StopRepeatWithFaild is also false; the return
                // skips the BGM stop and the scene switch below.
                if (BattleHelper.Type == BattleHelper.BattleType.QuestBattle && BattleHelper.RepeatBattle > 1 && !BattleHelper.NextRepeatStop && !BattleHelper.StopRepeatWithFaild) { //是来自战斗的自动战斗
                    //继续自动战斗
                    BattleRepeat();
                    return;
                }

                //STOP BGM
                AudioPlayer.StopBGM(0.5f);

                // The switch state is set before SwitchScene in each leaving branch, and each
                // sends the player to a different destination in the main scene.
                NavigateController.SwitchState = SceneSwitchState.BattleToAvgToQuest;
                NavigateController.SwitchScene<MainScene>();
                break;
            case 3://跳过失败画面

                //STOP BGM
                AudioPlayer.StopBGM(0.5f);
                NavigateController.SwitchState = SceneSwitchState.BattleToRoleList;
                NavigateController.SwitchScene<MainScene>();
                break;
            case 4://跳过失败画面
                //STOP BGM
                AudioPlayer.StopBGM(0.5f);
                NavigateController.SwitchState = SceneSwitchState.BattleToTrumpList;
                NavigateController.SwitchScene<MainScene>();
                break;
            case 5://跳过失败画面
                //STOP BGM
                AudioPlayer.StopBGM(0.5f);
                NavigateController.SwitchState = SceneSwitchState.BattleToLotteryView;
                NavigateController.SwitchScene<MainScene>();
                break;
            case 100://活动战斗后返回地图
                __Quest_Map();
                break;
            // Covers 0 (no button pressed) and any unlisted value, with the same destination as
            // case 2 when it does not repeat.
            default:
                //STOP BGM
                AudioPlayer.StopBGM(0.5f);
                NavigateController.SwitchState = SceneSwitchState.BattleToAvgToQuest;
                NavigateController.SwitchScene<MainScene>();
                break;
        }
    }

    /// <summary>
    /// 再接着打一次
    /// </summary>
    void BattleRepeat() {

        //重置战斗事件
        QuestRequest.BattleEventModel = UserModel<MapEventModel, MapEventConfig>.Get(QuestRequest.BattleCfg.event_id.ToString());
        //重置队伍助战
        QuestRequest.Helper = null;
        // The helper and element choice are cleared so the repeated run starts without the
        // previous run's selections.
        QuestRequest.elememt = 0;

        //继续自动战斗
        QuestRequest.EventBattleStart(new Callback(() => {
            // The count drops only once EventBattleStart calls back, just before the battle scene
            // reloads; for example, 3 becomes 2.
            BattleHelper.RepeatBattle--;
            NavigateController.SwitchScene<BattleScene>();
        }));
    }

    public override void RefreshUI() {

        base.RefreshUI();

        UIView.RefreshUI();
    }

    void __BossAct_EndFight() {

        // Only the victory skip opens the result view; any other value goes to the main scene
        // without setting SwitchState.
        switch (click_index) {
            case 1://跳过胜利画面
                BattleHelper.RepeatBattleReward = null;
                Navigation.OpenViewAsync<BattleResultView>();
                break;
            default:
                //STOP BGM
                AudioPlayer.StopBGM(0.5f);

                NavigateController.SwitchScene<MainScene>();
                break;
        }
    }

    public void __Boss_EndFight() {

        if(NavigateController.SwitchState != SceneSwitchState.MultyBossToBattle) { //如果是挑战boss 则sourceUid不需要赋值
            (BattleHelper.CurrentBoss as MultyBossModel).sourceUid = PlayerModel.user_id;
        }

        UIView.OnClose();

        // Fades out each user entity that is not in Death status before the finished view opens.
        foreach (var e in BattleECS.ECS.EntityManager.users) {
            if(e.Value.Status.action != Com_Status.Action.Death ) {
                e.Value.Spine.Unit.FadeOut();
            }
            
        }

        // The boss entity is handed to the finished view in the open callback, after the view
        // instance exists.
        Navigation.OpenViewAsync<MultyBossFinishedView>(false, delegate (object ret) {
            MultyBossFinishedView v = ret as MultyBossFinishedView;
            v.Boss = BattleECS.ECS.EntityManager.BossEntity();
        });
    }


    /// <summary>
    /// Encounter battles finish exactly like quest battles.
    /// </summary>
    public void __Quest_EncounterFinish() {
        __Quest_QuestFinish();
        return;
    }


    public void __Quest_Map() {
        // Only battles entered from a quest, directly or through a story, are handled; any other
        // entry only logs an error.
        if (NavigateController.SwitchState == SceneSwitchState.QuestToBattle || NavigateController.SwitchState == SceneSwitchState.QuestToAvgToBattle) {

            string avg = string.Empty;

            if (BattleHelper.Type == BattleHelper.BattleType.QuestBattle) {
                MapEventConfig eventCfg = ConfigModel<MapEventConfig>.Get(QuestRequest.BattleEventId);
                avg = eventCfg.script_after;
            } else if (PlayerModel.encounter != null) {
                avg = PlayerModel.encounter.Config.script_after;
            }

            NavigateController.SwitchState = SceneSwitchState.BattleToAvgToQuest;

            // The after-battle story plays only when the event names a script and the battle was
            // won.
            if (avg != string.Empty && BattleECS.ECS.Winner.status == Com_Winner.Status.Win) { //播战斗胜利剧情

                // The key joins the user id and script name with a colon, for example "42:intro".
                // A stored 1 means that user has already seen the story, so the game goes straight
                // to the main scene.
                if(PlayerPrefs.GetInt(PlayerModel.user_id + ":" + avg, 0) == 1) { //只有第一次播放这个剧情
                    NavigateController.SwitchScene<MainScene>();
                    return;
                }

                // If the story cannot start, the game falls back to the main scene without marking
                // the story as played, so it is tried again after the next win.
                if (!YLAVGView.SwitchToAVG(avg)) {
                    NavigateController.SwitchScene<MainScene>();
                } else {
                    PlayerPrefs.SetInt(PlayerModel.user_id + ":" + avg, 1);
                }

            } else { //回地图
                NavigateController.SwitchScene<MainScene>();
            }
        } else {
            Utils.LogError(
                "不知从哪跳进的战斗"
            );
        }
    }
}
