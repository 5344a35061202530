/*
 * Lets the player pick one of their teams before a quest, multi-boss, boss-activity or encounter
 * battle. Each static OpenWith method checks its entry requirements, shows a message and stops on
 * the first one that fails, and otherwise writes the battle type and related values into static
 * BattleHelper and QuestRequest state before opening the view. RefreshUI starts on the player's
 * main team, and ShowTeamList draws whichever team TeamIndex points at. The left and right page
 * buttons cycle TeamIndex. Confirm checks that the team can act as master, then hands the
 * one-based team id to QuestRequest.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TeamChooseView : ViewController
{
    /// <summary>
    /// Role slots are filled in order from the shown team's roles; slots past the team's role count
    /// get null.
    /// </summary>
    public TeamRoleIcon[] Roles;
    public TrumpIconNew MasterTrump;
    public UIText TeamName;
    public UIText TotalPower;
    public GameObject PointPrefab;
    public UIImage MasterTeamTag;   
    public UIText MasterTagText;
    public Transform AniTrans;

    public enum TypeFrom
    {
        Battle,
        AutoQuest,
    }
    /// <summary>
    /// Zero-based, while team ids are one-based, so every lookup uses TeamIndex + 1.
    /// </summary>
    private int TeamIndex;
    private TeamModel mTeamModel;

    public override ViewQueue MyViewQueue => ViewQueue.NeedCommonView;
    public override AidViewType MyAidType => AidViewType.Top;
    public override string ViewNameStr => "#$4d50f3$#";

    public static void OpenWithQuest(MapEventConfig config)
    {
        // Blocks entry once the owned trump count reaches the player's cap; the same check appears
        // in every OpenWith method.
        if (UserModel<TrumpModel, TrumpConfig>.List().Count >= PlayerModel.trump_max)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200097));
            return;
        }

        var exploreModel = UserModel<MapExploreModel, MapExploreConfig>.Get(config.explore_id);
        // A total_count of -1 or lower skips this limit; otherwise entry stops once the finished
        // count reaches total_count.
        if (exploreModel.total_count > -1 && exploreModel.GetExplorFinishCount() >= exploreModel.total_count)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200044));
            return;
        }

        if (!config.IntoCondition.CanEnter())
        {
            TextChangedView.AddChangedAndShow(config.IntoCondition.GetConditionDes(","));
            return;
        }

        // Shows the energy tip instead when the event has an ap cost the player cannot pay.
        if (config.Cost.Unit != null && PlayerModel.ap < config.Cost.Unit.num)
        {
            Navigation.OpenViewAsync<EnergyTipView>();
            return;
        }


        QuestRequest.SetBattleEventId(config.event_id);
        BattleHelper.Type = BattleHelper.BattleType.QuestBattle;
        var eventModel = UserModel<MapEventModel, MapEventConfig>.Get(config.event_id);
        // Offers the repeat-battle entry view only for an already explored repeatable event that
        // the player can pay for more than once. Integer division decides this: ap 10 and cost 5
        // give 2 and open the repeat view, while ap 9 and cost 5 give 1 and fall through to a
        // single battle.
        if (config.RepeatBattle && eventModel.isExplored && config.Cost.Unit != null && PlayerModel.ap / config.Cost.Unit.num > 1)
        {
            Navigation.OpenViewAsync<MapEventInfoEnterView>(ViewHideType.None, (ret) =>
            {
                (ret as MapEventInfoEnterView).SetConfig(config);
            });
        }
        else
        {
            // -1 marks a single, non-repeated battle for later steps.
            BattleHelper.RepeatBattle = -1;
            Navigation.OpenViewAsync<TeamChooseView>(true);
        }
    }
    public static void OpenWithMultyBoss(MultyBossModel model)
    {
        if (UserModel<TrumpModel, TrumpConfig>.List().Count >= PlayerModel.trump_max)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200097));
            return;
        }
        var config = ConfigModel<MapEventConfig>.Get(model.eventId);
        var exploreModel = UserModel<MapExploreModel, MapExploreConfig>.Get(config.explore_id);
        if (exploreModel.total_count > -1 && exploreModel.GetExplorFinishCount() >= exploreModel.total_count)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200044));
            return;
        }
        MultyBossRequest.SetBattleBegin(model);
        BattleHelper.Type = BattleHelper.BattleType.MultyBossBattle;

        BattleHelper.RepeatBattle = -1;

        Navigation.OpenViewAsync<TeamChooseView>(true);
    }
    public static void OpenWithBossActivity(CRUnit apUnit)
    {
        if (apUnit != null && PlayerModel.ap < apUnit.num)
        {
            Navigation.OpenViewAsync<EnergyTipView>();
            return;
        }

        if (UserModel<TrumpModel, TrumpConfig>.List().Count >= PlayerModel.trump_max)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200097));
            return;
        }

        BattleHelper.Type = BattleHelper.BattleType.BossActivityBattle;
        // The boss activity always fights the first boss of the current activity.
        BattleHelper.CurrentBoss = BossActivityModel.currModel.boss_list[0];
        BattleHelper.RepeatBattle = -1;
        Navigation.OpenViewAsync<TeamChooseView>(true);
    }
    public static void OpenWithEncounterBattle(EncounterBattleModel model)
    {
        if (model.Config.Cost.Unit != null)
        {
            if (model.Config.Cost.Unit.type == CRUnit.Type.ap && PlayerModel.ap < model.Config.Cost.Unit.num)
            {
                Navigation.OpenViewAsync<EnergyTipView>();
                return;
            }
        }

        if (UserModel<TrumpModel, TrumpConfig>.List().Count >= PlayerModel.trump_max)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200097));
            return;
        }

        BattleHelper.Type = BattleHelper.BattleType.EncounterBattle;
        BattleHelper.RepeatBattle = -1;
        Navigation.OpenViewAsync<TeamChooseView>(true);
    }
    public override void RefreshUI()
    {
        base.RefreshUI();

        // main_team_id is one-based, so main team 1 gives TeamIndex 0.
        TeamIndex = PlayerModel.main_team_id - 1;
        Utils.Log(TeamIndex);
        ShowTeamList();
    }

    private List<PagePointTip> m_PageTips = new List<PagePointTip>();
    /// <summary>
    /// 展示编队
    /// </summary>
    private void ShowTeamList()
    {
        // Page dots are created only on the first call; later calls reuse them. They are centered
        // on x = 0 and spaced 20 apart. For 5 teams the start is -20 * 4 * 0.5 = -40, giving -40,
        // -20, 0, 20 and 40.
        if (m_PageTips.Count < 1)
        {
            var count = TeamModel.GetTeamCount();
            float xPosition = -20 * (count - 1) * 0.5f;
            float yPosition = PointPrefab.GetComponent<RectTransform>().anchoredPosition.y;
            for (int i = 0; i < count; i++)
            {
                GameObject go = GameObject.Instantiate(PointPrefab, AniTrans);
                go.SetActiveEx(true);
                RectTransform rectTrans = go.GetComponent<RectTransform>();
                rectTrans.anchoredPosition = new Vector2(xPosition, yPosition);
                m_PageTips.Add(go.GetComponent<PagePointTip>());
                xPosition += 20;
            }
        }
        if (m_PageTips != null)
        {
            for (int i = 0, count = m_PageTips.Count; i < count; i++)
            {
                if (m_PageTips[i] == null) continue;
                m_PageTips[i].SetSelected(false);
            }
        }

        // The team is looked up fresh on each redraw, so OnClickTrumpIconNew and the page buttons
        // act on the team shown last.
        mTeamModel = TeamModel.GetTeam(TeamIndex + 1);
        var roleCount = mTeamModel.teamRoles.Count;
        for (int i = 0, count = Roles.Length; i < count; i++)
        {
            // With 3 roles and 5 slots, slots 0 to 2 get roles and slots 3 and 4 get null.
            Roles[i].SetTeamRole(roleCount > i ? mTeamModel.teamRoles[i] : null, TeamShowState.Detail);
        }
        
        if (mTeamModel.teamTrumps.Count > 0)
        {
            // Only the team's first trump is shown.
            MasterTrump.SetQuestTrump(mTeamModel.teamTrumps[0]);
        }
        else
        {
            MasterTrump.SetQuestTrump(null);
        }

        // The master tag appears only when the shown team is the player's main team.
        MasterTagText.gameObject.SetActiveEx(mTeamModel.team_id == PlayerModel.main_team_id);

        // TeamIndex must be below the number of dots created on the first call.
        m_PageTips[TeamIndex].SetSelected(true);
        TeamName.text = mTeamModel.team_name;
        TotalPower.text = mTeamModel.GetTotalPower().ToString();
    }

    #region  头像事件

    void OnClickTrumpIconNew(object data)
    {
        if (mTeamModel.teamTrumps.Count > 0)
        {
            CommonInfoViewHelper.OpenTrumpInfoView(mTeamModel.teamTrumps[0]);
        }
    }

    #endregion

    /// <summary>
    /// 确认选择编队并进行任务
    /// </summary>
    public void OnClickConfirm()
    {
        // Blocks the request with a message when the chosen team cannot be master.
        if (!(TeamModel.GetTeam(TeamIndex + 1).CanSetMaster()))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200022));
            return;
        }
        QuestRequest.TeamId = TeamIndex + 1;
        QuestRequest.ChooseHelper();
    }



    /// <summary>
    /// 点击编队列表左按钮
    /// </summary>
    public void OnClickPageLeft()
    {
        m_PageTips[TeamIndex].SetSelected(false);
        // Wraps from the first team to the last.
        TeamIndex--;
        if (TeamIndex < 0)
        {
            TeamIndex = TeamModel.GetTeamCount() - 1;
        }
        ShowTeamList();
    }

    /// <summary>
    /// 点击编队列表右按钮
    /// </summary>
    public void OnClickPageRight()
    {
        m_PageTips[TeamIndex].SetSelected(false);
        // Wraps from the last team back to the first.
        TeamIndex++;
        if (TeamIndex > TeamModel.GetTeamCount() - 1)
        {
            TeamIndex = 0;
        }
        ShowTeamList();
    }

    /// <summary>
    /// 点击编辑编队按钮
    /// </summary>
    public void OnEditTeamClick()
    {
        Navigation.OpenViewAsync<TeamEditView>(true);
    }

    private void __BossAct_BeginFight()
    {
        BattleHelper.JumpBattleByBossActivity();
    }
    private void __Boss_BeginFight()
    {
        BattleHelper.JumpBattleByMultyBoss();
    }
    private void __Quest_QuestBegin()
    {
        BattleHelper.JumpBattle();
    }

    private void __Quest_EncounterBegin()
    {
        BattleHelper.JumpBattleByEncounter();
    }

    /// <summary>
    /// Direct battle starts and helper selection both run through this handler, which first
    /// re-sends the chosen team id.
    /// </summary>
    private void __Quest_ChooseHelper()
    {
        QuestRequest.TeamId = TeamIndex + 1;
        // A quest battle with a positive repeat count skips helper choice. It clears the helper,
        // element and previous repeat reward, then starts the battle at once. The OpenWith methods
        // here set RepeatBattle to -1, so this path runs only when other code has set a positive
        // count.
        if (BattleHelper.Type == BattleHelper.BattleType.QuestBattle && BattleHelper.RepeatBattle > 0)
        {
            BattleHelper.RepeatBattleReward = null;
            QuestRequest.Helper = null;
            QuestRequest.elememt = 0;
            QuestRequest.EventBattleStart(null);
        }
        else
        {
            // Otherwise the helper view opens, and the team id is passed once it has loaded.
            Navigation.OpenViewAsync<QuestHelperView>(false, (ret) =>
            {
                var view = ret as QuestHelperView;
                view.SetTeam(TeamIndex + 1);
            });
        }
    }

    #region 动画效果
    public void OnViewOpenBegan()
    {
        // A small pop on open: the view scales up to 1.1 over 0.1 seconds, then settles back to 1
        // over 0.08 seconds.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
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
    #endregion
}
