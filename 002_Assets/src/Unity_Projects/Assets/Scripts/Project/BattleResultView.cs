/*
 * Runs the post-battle result screen. It lays out one cell per team member, then counts up the
 * player's experience and level-ups, then each role's experience, then slides to a second page
 * where the reward item boxes open, and finally shows the exit, retry and statistics buttons. The
 * `status` field tracks the phase: ExpAnim, then WaitNext once every role cell reports it has
 * finished, then RewardAnim, then None. The skip and next handlers branch on that phase. The old
 * level and experience and the reward items are read from `BattleECS.ECS.Reward`, and the new
 * level and experience from `PlayerModel`. The class also feeds the reward item table as its data
 * source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AVG;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

public class BattleResultView : ViewController, ITableViewDataSource
{
    public GameObject Page1;
    public GameObject Page2;
    public GameObject PageRoot;
    public UIImage VELDEBEXButton;
    public GameObject NextBtn;
    public GameObject LastBtn;
    public GameObject ExitBtn;

    public VELDEBEXButton VELDEBEXStatisticsButton;
    public VELDEBEXButton VELDEBEXAgainButton;

    public List<BattleResultRoleCell> RoleCells = new List<BattleResultRoleCell>();
    public TableViewController ItemTable;
    public UIText Level;
    public UIText ExpAdd;
    public UIText NextLevelExp;
    public VELDEBEXMaskSlider Slider;

    public UIText GoldAdd;
    public UIText SoulAdd;
    public UIImage OtherIcon;
    public UIText OtherAdd;

    /// <summary>
    /// Phases of the result screen; `OnSkipClick` and `OnNextClick` act differently in each phase.
    /// </summary>
    enum Status
    {
        ExpAnim,
        WaitNext,
        RewardAnim,
        None,
    }

    private Status status;
    /// <summary>
    /// Used by `__Quest_Map` to compare the follow count against the follow limit.
    /// </summary>
    protected FriendDataModel mFriendDataModel;
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    protected override void Awake()
    {
        base.Awake();
        mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
    }
    private void Start()
    {
        // Each team member reuses or clones cell 0 and is placed on a 3-wide grid. `RoleCells`
        // must already hold at least posIndex+1 entries, because the clone is written to
        // `RoleCells[i]` rather than added to the list.
        foreach (var kv in BattleECS.ECS.EntityManager.users)
        {
            GameObject go;
            var i = kv.Value.Position.posIndex; // the role's place in the team (the keys count on over battles)
            if (i == 0)
            {
                go = RoleCells[0].gameObject;
            }
            else
            {
                go = Instantiate(RoleCells[0].gameObject, RoleCells[0].transform.parent);
                RoleCells[i] = go.GetComponent<BattleResultRoleCell>();
            }
            go.gameObject.SetActiveEx(true);
            RoleCells[i].ResultView = this;
            // Column is i % 3 and row is i / 3. For example, i=0 gives (-320, 80) and i=4 gives
            // (0, -80).
            go.transform.localPosition = new Vector3((i % 3 - 1) * 320, (i / 3 == 0) ? 80 : -80, 0);
            RoleCells[i].SetUnitData(kv.Value);
        }

        Request.SendMessage("BattleResultViewOpen","__");

        status = Status.ExpAnim;

        ExpAdd.text = "+0";
        Level.text = BattleECS.ECS.Reward.oldlevel.ToString();
        UserLvupConfig cfg = ConfigModel<UserLvupConfig>.Get(BattleECS.ECS.Reward.oldlevel);
        // The cast to float avoids integer division, so 30 of 100 gives 0.3 instead of 0.
        Slider.SetFillAmount((float) BattleECS.ECS.Reward.oldexp / cfg.exp);

        //播完所有的气泡对话
        foreach (var kv in ConfigModel<BattleTalkConfig>.Datas)
            if (kv.Value.wave_id == BattleECS.ECS.Stage.currentBattleConfig.wave_id && kv.Value.type == (int) Talk_TriggerType.Result)
            {
                BubbleAVGView.BattleOpen(kv.Value);
                return;
            }

        VELDEBEXAgainButton.SetActiveEx(false);
        VELDEBEXStatisticsButton.SetActiveEx(false);

        MysteryShopData mysteryShopData = ModelMgr.GetInstance().GetModel<MysteryShopData>();
        if (mysteryShopData.ShowSystemEnableTip())
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr((int) TextIndex.VELDEBEX_MYSTERY_SHOP_CHANGED_LOCK_TIPS));

        }
    }

    /// <summary>
    /// Starts the player experience count-up. When it finishes, control passes to the role
    /// experience animations through `OnUserExpChangeFinished`.
    /// </summary>
    private void PlayUserExp()
    {
        StartCoroutine(OnUserExpPlaying());
    }

    private void OnUserExpChangeFinished()
    {
        PlayRoleExp();
    }

    /// <summary>
    /// 人物经验变化动画
    /// </summary>
    private void PlayRoleExp()
    {
        for (int i = 0; i < RoleCells.Count; i++)
        {
            if (RoleCells[i] != null)
                RoleCells[i].PlayRoleExp();
        }
    }

    /// <summary>
    /// Returns early until every non-null role cell has Played set. Only the last cell to finish
    /// moves the screen to WaitNext and fills the item table.
    /// </summary>
    public void OnRoleExpChangeFinished()
    {
        for (int i = 0; i < RoleCells.Count; i++)
        {
            if (RoleCells[i] != null && RoleCells[i].Played == false)
                return;
        }

        status = Status.WaitNext;

        //刷新道具列表
        ItemTable.Reload();
    }

    public void PlayRewardGet()
    {
        status = Status.RewardAnim;

        //播放各个道具盒子掉落动画
        var cells = ItemTable.GetUsedCells();
        // Sorting by Index makes i the on-screen order, so each box gets its place in the
        // sequence.
        cells.Sort((a, b) => a.Index - b.Index);
        for (int i = 0; i < cells.Count; i++)
        {
            var go = cells[i] as BattleResultItemCell;
            go.OnPlayOpenBox(i);
        }

        // The wait is 1.2 s per box; five items give 6 s before the buttons appear.
        StartCoroutine(OnPlayRewardGetEnded(cells.Count));
    }
    private IEnumerator OnPlayRewardGetEnded(int count)
    {
        yield return new WaitForSeconds(count * 1.2f);

        ExitBtn.SetActiveEx(true);
        LastBtn.SetActiveEx(true);
        // `SetAgainState` increments a finish count. It must run once per result, which is why the
        // skip path stops this coroutine before doing the same steps.
        SetAgainState();
        status = Status.None;

        VELDEBEXButton.enabled = false;
    }

    //跳过并打开宝箱
    public void PlayRewardGetSkip()
    {
        // Stops `OnPlayRewardGetEnded` so its end steps do not run a second time after the skip
        // has already run them.
        StopAllCoroutines();
        var cells = ItemTable.GetUsedCells();
        for (int i = 0; i < cells.Count; i++)
        {
            var go = cells[i] as BattleResultItemCell;
            go.PlayOpenSkip();
        }

        ExitBtn.SetActiveEx(true);
        LastBtn.SetActiveEx(true);
        SetAgainState();
        status = Status.None;

        VELDEBEXButton.enabled = false;
    }

    /// <summary>
    /// ExpAnim has no case here, so skipping does nothing while experience is still counting.
    /// </summary>
    public void OnSkipClick()
    {
        switch (status)
        {
            case Status.WaitNext:
                OnNextClick();
                break;
            case Status.RewardAnim:
                StopAllCoroutines();
                PlayRewardGetSkip();
                break;
            case Status.None:
                break;
        }
    }

    public void OnNextClick()
    {
        // Next is hidden in every phase. Only WaitNext starts the rewards; None just slides back
        // to the already-opened reward page.
        NextBtn.SetActiveEx(false);
        if (status == Status.WaitNext)
        {
            OnShowEffectNext();
        }
        else if (status == Status.None)
        {
            OnActionNext();
        }
    }

    private void OnShowEffectNext()
    {
        ActMoveTo act;
        act = new ActMoveTo();
        // Page1 moves up to y=375 while Page2 moves to the origin. Both use 0.3 s, so the two
        // pages move together.
        act.end = new Vector3(0, 375, 0);
        act.time = 0.3f;
        act.run(Page1);

        act = new ActMoveTo();
        act.end = Vector3.zero;
        act.time = 0.3f;
        // The reward animation starts only once Page2 has arrived.
        act.onEnd = () =>
        {
            LastBtn.SetActiveEx(false);
            NextBtn.SetActiveEx(false);
            PlayRewardGet();
        };
        act.run(Page2);
    }

    private void OnActionNext()
    {
        ActMoveTo act;
        act = new ActMoveTo();
        act.end = new Vector3(0, 375, 0);
        act.time = 0.3f;
        act.run(Page1);

        act = new ActMoveTo();
        act.end = Vector3.zero;
        act.time = 0.3f;
        act.onEnd = () =>
        {
            LastBtn.SetActiveEx(true);
            NextBtn.SetActiveEx(false);
        };
        act.run(Page2);
    }

    /// <summary>
    /// Reverses the page slide: Page1 returns to the origin and Page2 drops to y=-375. Both buttons
    /// stay hidden during the slide, and only Next comes back at the end.
    /// </summary>
    public void OnLastClick()
    {
        ActMoveTo act;
        act = new ActMoveTo();
        act.end = Vector3.zero;
        act.time = 0.3f;
        act.run(Page1);

        act = new ActMoveTo();
        act.time = 0.3f;
        act.end = new Vector3(0, -375, 0);
        act.onEnd = () =>
        {
            LastBtn.SetActiveEx(false);
            NextBtn.SetActiveEx(true);
        };
        act.run(Page2);
        LastBtn.SetActiveEx(false);
        NextBtn.SetActiveEx(false);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    private void OnClickResourceIcon(object data)
    {
        var icon = data as ResourceIcon;
        var index = icon.Index;

        // Only null and empty lists are checked; the icon's Index is used directly as the position
        // in the reward list.
        if (BattleECS.ECS.Reward.items != null && BattleECS.ECS.Reward.items.Count > 0)
        {
            CommonInfoViewHelper.OpenAssetInfoView(BattleECS.ECS.Reward.items[index]);
        }
    }

    public int OnCellCountGet(TableViewController table)
    {
        return BattleECS.ECS.Reward.items.Count;
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return BattleResultItemCell.CellSize;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        BattleResultItemCell go = cell as BattleResultItemCell;
        go.SetCRUnit(BattleECS.ECS.Reward.items[go.Index]);
        // Cells are filled but hidden; `OnPlayOpenBox` or `PlayOpenSkip` is called on them later.
        go.gameObject.SetActiveEx(false);
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    /// <summary>
    /// After a quest battle with a helper in a Fans or Follow relation, and with room under the
    /// follow limit, the player is asked whether to follow the helper. Cancelling goes on to
    /// `__Friend_Follow`; in every other case `__Friend_Follow` runs straight away.
    /// </summary>
    public void __Quest_Map()
    {
        if (NavigateController.SwitchState == SceneSwitchState.QuestToBattle ||
            NavigateController.SwitchState == SceneSwitchState.QuestToAvgToBattle)
        {
            if (QuestRequest.Helper != null)
            {
                var isFansOrFollow = (QuestRequest.Helper.friendType == FriendRelation.Fans || QuestRequest.Helper.friendType == FriendRelation.Follow);
                if (isFansOrFollow)
                {
                    if (mFriendDataModel.FollowCount < mFriendDataModel.FollowMaxNum)
                    {
                        var content = TextConfig.Tr((int)TextIndex.VELDEBEX_COMMON_HELPER_WORD_1,
                            QuestRequest.Helper.nickname);
                        AlertHelper.Ask(content, () =>
                        {
                            // The limit is checked again inside the confirm callback, since the
                            // follow count can change while the dialog is open.
                            if (mFriendDataModel.FollowMaxNum <= mFriendDataModel.FollowCount)
                            {
                                TextChangedView.AddChangedAndShow(TextConfig.Tr((int)TextIndex.VELDEBEX_FRIEND_TIP_NOTIFICATION_5));
                                return;
                            }
                            else
                            {
                                FriendRequest.FollowFromHelper(QuestRequest.Helper);
                            }
                        }, () =>
                        {
                            __Friend_Follow();
                        }, TextConfig.Tr((int)TextIndex.VELDEBEX_COMMON_CONFIRM));
                        return;
                    }
                }
            }
        }

        __Friend_Follow();
    }

    public void OnQuitClick()
    {
        // For quest battles, if the last event is the newest one, the saved event moves on to the
        // next one before the map is requested. Activity maps use their own latest-event fields.
        // Encounter battles request the map without moving on, and other battle types do nothing
        // here.
        if (BattleHelper.Type == BattleHelper.BattleType.QuestBattle)
        {
            var map = ConfigModel<MapConfig>.Get(MapEventModel.last_map_id);
            if (map.map_type == (int)MapType.Activity)
            {
                if (MapEventModel.last_event_id == MapEventModel.act_latest_event_id)
                {
                    MapEventModel.last_event_id = MapEventModel.act_latest_next_event.id.ToInt();
                }
            }
            else
            {
                if (MapEventModel.last_event_id == MapEventModel.latest_event_id)
                {
                    MapEventModel.last_event_id = MapEventModel.latest_next_event.id.ToInt();
                }
            }

            QuestRequest.GetMapInfo(MapEventModel.last_map_id, null, false);
        }
        else if (BattleHelper.Type == BattleHelper.BattleType.BossActivityBattle)
        {
            NavigateController.SwitchScene<MainScene>(true);
        }
        else if (BattleHelper.Type == BattleHelper.BattleType.EncounterBattle)
        {
            QuestRequest.GetMapInfo(MapEventModel.last_map_id, null, false);
        }
    }

    /// <summary>
    /// Statistics are shown only when `RepeatBattle` is negative. For quest battles, the config
    /// decides whether the retry button is shown, and the event's updated finish count decides
    /// whether it is enabled. During a repeat run (`RepeatBattle` &gt;= 0) the retry button is
    /// always hidden.
    /// </summary>
    private void SetAgainState()
    {
        VELDEBEXStatisticsButton.SetActiveEx(BattleHelper.RepeatBattle < 0);

        if (BattleHelper.Type == BattleHelper.BattleType.QuestBattle)
        {
            VELDEBEXAgainButton.SetActiveEx(QuestRequest.BattleCfg.CanAgainBattle);
            QuestRequest.BattleEventModel = UserModel<MapEventModel, MapEventConfig>.Get(QuestRequest.BattleCfg.event_id.ToString());
            // Counts this clear locally so that `CanAgainBattle` reflects the battle just
            // finished.
            QuestRequest.BattleEventModel.FinishCount += 1;
            VELDEBEXAgainButton.SetEnabled(QuestRequest.BattleEventModel.CanAgainBattle);
            if (BattleHelper.RepeatBattle >= 0)
            {
                VELDEBEXAgainButton.SetActiveEx(false);
            }
        }
    }

    public void OnBattleStatisticsClick()
    {
        ViewController.Navigation.OpenViewAsync<BattleStatisicView>(ViewHideType.None);
    }

    public void OnAgainBattleClick()
    {
        // The energy check applies only when the battle has a cost unit. Without enough energy,
        // the energy tip opens instead.
        if (QuestRequest.BattleCfg.Cost.Unit != null && PlayerModel.ap < QuestRequest.BattleCfg.Cost.Unit.num)
        {
            ViewController.Navigation.OpenViewAsync<EnergyTipView>(false);
            return;
        }

        QuestRequest.BattleEventModel = UserModel<MapEventModel, MapEventConfig>.Get(QuestRequest.BattleCfg.event_id.ToString());
        // A `challenge_times` value of -1 skips the confirmation and goes straight to helper
        // choice. Any other value shows the limit and the remaining count first. Refresh type 1
        // adds an extra line of text.
        if (QuestRequest.BattleCfg.challenge_times != -1)
        {
            string text = null;
            if (QuestRequest.BattleCfg.times_refresh_type == 1)
            {
                text = TextConfig.Tr((int) TextIndex.VELDEBEX_COMMON_REMAINING_TIMES_TEXT3);
            }

            AlertHelper.OpenBattleRemindg(TextConfig.Tr((int) TextIndex.VELDEBEX_CONFIRM_BATTLE_HEARD),
                string.Empty, QuestRequest.BattleCfg.challenge_times, 
                QuestRequest.BattleEventModel.SurplusChallengeTime, () =>
                {
                    QuestRequest.ChooseHelper();
                }, text);
        }
        else
        {
            QuestRequest.ChooseHelper();
        }
    }

    private void __Quest_ChooseHelper()
    {
        // The team is set in the callback, so it is applied only once the helper view has loaded.
        ViewController.Navigation.OpenViewAsync<QuestHelperView>(false, (ret)  =>
        {
            (ret as QuestHelperView).SetTeam(QuestRequest.TeamId);
        });
    }

    private void __Quest_QuestBegin()
    {
        BattleHelper.JumpBattle();
    }

    public void __Friend_Follow()
    {
        BattleECS.ECS.View.__Quest_Map();
    }

    /// <summary>
    /// Snaps the slider to start, then animates it to end. The duration is returned so callers can
    /// wait exactly that long.
    /// </summary>
    public static float SliderValueChange(VELDEBEXMaskSlider slider, float start, float end, float time = 0.3f)
    {
        slider.SetFillAmount(start);
        ActProgressTimer act = new ActProgressTimer();
        act.end = end;
        act.time = time;
        act.run(slider.gameObject);
        return time;
    }

    public static float ValueChange(UIText text, int start, int end, string format, float time = 0.3f)
    {
        ActNumber act;
        act = new ActNumber();
        act.start = start;
        // Negative targets are clamped to 0; for example, 0 to -5 animates to 0.
        if (end < 0)
            end = 0;
        act.end = end;
        act.time = time;
        act.format = format;
        act.run(text.gameObject);
        return time;
    }

    private IEnumerator OnUserExpPlaying()
    {
        // Waits one second before counting starts.
        yield return new WaitForSeconds(1f);

        int lvup = PlayerModel.level - BattleECS.ECS.Reward.oldlevel;
        if (lvup == 0)
        {
            UserLvupConfig cfg = ConfigModel<UserLvupConfig>.Get(BattleECS.ECS.Reward.oldlevel);
            // Without a level-up, with a cost of 100, old experience 30 and new experience 70, the
            // gain counts from +0 to +40, the remaining experience from 70 to 30, and the slider
            // from 0.3 to 0.7.
            ValueChange(ExpAdd, 0, PlayerModel.exp - BattleECS.ECS.Reward.oldexp, "+{0}");
            ValueChange(NextLevelExp, cfg.exp - BattleECS.ECS.Reward.oldexp, cfg.exp - PlayerModel.exp, "{0}");

            var time = SliderValueChange(Slider, (float) BattleECS.ECS.Reward.oldexp / cfg.exp,
                (float) PlayerModel.exp / cfg.exp);

            yield return new WaitForSeconds(time);
        }
        else
        {
            UserLvupConfig cfg = ConfigModel<UserLvupConfig>.Get(BattleECS.ECS.Reward.oldlevel);
            // The total gain is what was left in the old level, plus every full level in between,
            // plus the experience in the new level. For example, going from level 3 at 30/100 to
            // level 5 at 20, with level 4 costing 150, gives 70 + 150 + 20 = 240.
            int exp = cfg.exp - BattleECS.ECS.Reward.oldexp;
            for (int k = BattleECS.ECS.Reward.oldlevel + 1; k < PlayerModel.level; k++)
            {
                cfg = ConfigModel<UserLvupConfig>.Get(k);
                exp += cfg.exp;
            }

            exp += PlayerModel.exp;
            // Reloads the old level's config because the loop above overwrote cfg.
            cfg = ConfigModel<UserLvupConfig>.Get(BattleECS.ECS.Reward.oldlevel);
            // Counter time is 0.2 + (lvup-1)*0.1 + 0.2, which equals the slider's total: 0.2 s to
            // fill the old level, 0.1 s for each level in between, and 0.2 s for the new level.
            // For lvup=2 both take 0.5 s.
            ValueChange(ExpAdd, 0, exp, "+{0}", 0.2f + (lvup - 1) * 0.1f + 0.2f);
            ValueChange(Level, BattleECS.ECS.Reward.oldlevel, PlayerModel.level, "{0}", 0.2f + (lvup - 1) * 0.1f + 0.2f);

            ValueChange(NextLevelExp, cfg.exp - BattleECS.ECS.Reward.oldexp, 0, "{0}", 0.2f);

            var time = SliderValueChange(Slider, (float) BattleECS.ECS.Reward.oldexp / cfg.exp, 1f, 0.2f);

            yield return new WaitForSeconds(time);

            // Each level in between fills the bar from empty to full in 0.1 s, with its remaining
            // experience counting down to 0.
            for (int k = BattleECS.ECS.Reward.oldlevel + 1; k < PlayerModel.level; k++)
            {
                cfg = ConfigModel<UserLvupConfig>.Get(k);

                ValueChange(NextLevelExp, cfg.exp, 0, "{0}", 0.1f);
                time = SliderValueChange(Slider, 0, 1, 0.1f);
                yield return new WaitForSeconds(time);
            }

            // The final segment uses the new level's cost, filling the bar from 0 up to the
            // current experience.
            cfg = ConfigModel<UserLvupConfig>.Get(PlayerModel.level);
            time = SliderValueChange(Slider, 0f, (float) PlayerModel.exp / cfg.exp, 0.2f);
            ValueChange(NextLevelExp, cfg.exp, cfg.exp - PlayerModel.exp, "{0}", 0.2f);

            yield return new WaitForSeconds(time);
        }

        OnUserExpChangeFinished();
        yield break;
    }
}
