using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The quest map from home, its events (look, pick a team, enter the battle or spend energy), encounters and
// auto quest.
public class QuestTests
{
    private readonly ITestOutputHelper _out;
    public QuestTests(ITestOutputHelper output) { _out = output; }

    // The parts the QuestView prefab carries beside the view (prefabs are not written).
    internal static void Prefab()
    {
        // Resources.Load hands back the same prefab asset to every test in the process. The check
        // on QuestViewMain keeps the three components from being added again on later calls.
        var quest = Resources.Load<GameObject>("Prefabs/View/QuestView");
        if (quest.GetComponent<QuestViewMain>() == null)
        {
            quest.AddComponent<QuestViewMain>();
            quest.AddComponent<QuestViewExplore>();
            quest.AddComponent<QuestViewActivity>();
        }
        // the main line's four steps on the event list, each with its marks
        var listView = Resources.Load<GameObject>("Prefabs/View/MapEventListView").GetComponent<MapEventListView>();
        var events = listView.Events;
        // This tops the step list up to four children. With one present, Step1 to Step3 are added,
        // and with four or more, nothing is.
        for (int i = events.childCount; i < 4; i++)
        {
            var step = new GameObject("Step" + i);
            step.transform.SetParent(events);
            // Every step gets the same three marks, named as the list looks them up.
            foreach (var mark in new[] { "Clear", "NvzhuQ", "Top" }) new GameObject(mark).transform.SetParent(step.transform);
        }
        // the side events' list is of event cells (a blank cell holds its lock text right under it: the cell is its lock panel)
        listView.Grid.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/MapEventCell");
    }

    [Fact]
    public void HomeOpensTheQuestMap()
    {
        using (var game = new Game("quest"))
        {
            Tables(game);
            game.LogIn();
            Prefab();
            // Cleared so that the log given on failure starts at the click.
            Debug.ClearLines();
            game.View<HomeView>().OnClickTanSuo();
            Assert.True(game.RunUntil(() => game.View<QuestView>() != null), game.Log);
            Assert.True(game.Requested("Quest/Map"));
            Assert.Equal("Map 1", game.View<QuestView>().MapTitle.text);
            var point = game.View<QuestView>().PointNode.GetComponentInChildren<ExplorePoint>();
            Assert.Equal("1-1", point.PointName.text);
        }
    }

    /// <summary>
    /// The smallest tables the quest screens read. Role 1001's skin_default 1001 leads to skin
    /// 1001, then resource 1. Resource 3001 is the map icon that both maps' resource_id in
    /// OpenDailyBoss refer to.
    /// </summary>
    private static void Tables(Game game)
    {
        game.Table("role", "[{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"element\":1,\"skin_default\":1001,\"SkillIds\":[],\"role_bup\":0}]");
        game.Table("trump", "[{\"trump_id\":1,\"trump_name\":\"Sun\",\"rarity\":1,\"element\":1,\"skill_id\":1}]");
        // Kept empty so that no break rows refer to cards this table lacks.
        game.Table("trump_bup", "[]"); // the shipped break steps are for the shipped cards
        game.Table("skill", "[{\"skill_id\":1,\"skill_name\":\"Sun\"}]");
        game.Table("skin", "[{\"skin_id\":1001,\"resource_id\":1}]");
        game.Table("resources", "[{\"res_id\":1,\"spine\":\"role1\",\"live2d\":\"role1\",\"spine_skin\":\"default\",\"anim_id\":1},"
            + "{\"res_id\":3001,\"icon\":\"map1\",\"icon_big\":\"mapbg_01\"}]");
    }

    /// <summary>
    /// Prefab runs before the home click because it edits the assets the quest views are built
    /// from.
    /// </summary>
    private static QuestView OpenMap(Game game)
    {
        game.LogIn();
        Prefab();
        game.View<HomeView>().OnClickTanSuo();
        Assert.True(game.RunUntil(() => game.View<QuestView>() != null), game.Log);
        return game.View<QuestView>();
    }

    [Fact]
    public void AnEventIsLookedAtAndItsBattleEnteredWithATeam()
    {
        using (var game = new Game("quest"))
        {
            Tables(game);
            var quest = OpenMap(game);
            Debug.ClearLines();
            quest.OnClickPoint(100101);
            bool ok = game.RunUntil(() => game.View<MapEventListView>() != null);
            _out.WriteLine(game.Log);
            Assert.True(ok);
            var list = game.View<MapEventListView>();
            Assert.Equal("First battle", list.MainCell.Name.text);
            list.OnCellClick(list.Grid, list.MainCell);
            ok = game.RunUntil(() => game.View<TeamChooseView>() != null);
            _out.WriteLine(game.Log);
            Assert.True(ok);
            var team = game.View<TeamChooseView>();
            Assert.Equal("Team 1", team.TeamName.text);
            team.OnClickConfirm();
            Assert.True(game.RunUntil(() => game.View<QuestHelperView>() != null), game.Log);
            var helpers = game.View<QuestHelperView>();
            Assert.Equal(1, helpers.OnCellCountGet(helpers.Grid));
            // Only Index is set on this hand-made row, because the click reads the row's position.
            // Index 0 is the one helper offered.
            var first = new GameObject("Helper0").AddComponent<QuestHelperItem>(); // the list's first row
            first.Index = 0;
            helpers.OnCellClick(helpers.Grid, first);
            // the battle begins on the server's answer (the battle itself: BattleTests)
            Assert.True(game.RunUntil(() => game.Requested("Quest/QuestBegin")), game.Log);
            string begin;
            // Requests is shared with the server, so it is read under a lock. Last picks the
            // newest request with that key.
            lock (game.Server.Requests) begin = game.Server.Requests.Last(r => r.Key == "Quest/QuestBegin").Value;
            // 10010101 is both MainEvent's event_id and its battle_id.
            Assert.Contains("10010101", begin);
            Assert.Contains("helper_user_id", begin);
        }
    }

    // The helpers Quest/ChooseHelper offers (QuestEventHelper: a friend one follows, with a fire trump) are listed for
    // the team's element: each row tells the helper's name, level, the friendship points they give (game_config
    // Friendly by relation) and, as one follows them, their trump's skill; for another element they are not offered.
    [Fact]
    public void TheHelpersAreListedForTheTeamsElement()
    {
        using (var game = new Game("quest"))
        {
            Tables(game);
            game.Table("trump", "[{\"trump_id\":1,\"trump_name\":\"Sun\",\"rarity\":1,\"element\":1,\"skill_id\":1,\"resource_id\":1,\"sub_skill_remark\":\"Burns\"}]");
            game.Table("text", "[{\"ID\":10000005,\"description\":\"Lv.\"}]");
            var quest = OpenMap(game);
            quest.OnClickPoint(100101);
            Assert.True(game.RunUntil(() => game.View<MapEventListView>() != null), game.Log);
            game.View<MapEventListView>().OnCellClick(game.View<MapEventListView>().Grid, game.View<MapEventListView>().MainCell);
            Assert.True(game.RunUntil(() => game.View<TeamChooseView>() != null), game.Log);
            game.View<TeamChooseView>().OnClickConfirm();
            Assert.True(game.RunUntil(() => game.View<QuestHelperView>() != null), game.Log);
            var helpers = game.View<QuestHelperView>();
            // A real list controller replaces the grid, so rows are built from the helper cell
            // prefab and their texts can be read.
            helpers.Grid = Game.List<VListController>(helpers, "Prefabs/Cell/QuestHelperItem", new Vector2(708, 800)); // the prefab's helper rows
            helpers.RefreshUI();
            Assert.True(game.RunUntil(() => helpers.Grid.GetUsedCells().Count == 1), game.Log);
            var row = (QuestHelperItem)helpers.Grid.GetUsedCells()[0];
            Assert.True(game.RunUntil(() => row.HelperName.text == "Friend"), game.Log);
            Assert.Equal("Lv.5", row.Level.text);
            Assert.Equal("5", row.Reward.text);
            Assert.Equal("Burns", row.HelperInfo2.text);

            helpers.OnSelectElement(1); // water
            Assert.Equal(0, helpers.OnCellCountGet(helpers.Grid));
        }
    }

    // An event costs 5 energy (map_event Cost): with less the team choice does not open, the energy tip does,
    // and no battle is begun.
    [Fact]
    public void TooLittleEnergyOpensTheEnergyTipInsteadOfTheBattle()
    {
        using (var game = new Game("quest"))
        {
            Tables(game);
            var quest = OpenMap(game);
            quest.OnClickPoint(100101);
            Assert.True(game.RunUntil(() => game.View<MapEventListView>() != null), game.Log);
            // 4 is one short of the event's cost of 5. Setting ap_updatetime to the server time
            // now means no energy is recovered before the click.
            PlayerModel.ap = 4; // spent just now: no time to recover
            PlayerModel.ap_updatetime = (int)GameTimeTool.ServerTime();

            var list = game.View<MapEventListView>();
            list.OnCellClick(list.Grid, list.MainCell);

            Assert.True(game.RunUntil(() => game.View<EnergyTipView>() != null), game.Log);
            // it offers the energy item of game_config ApBuy (item 1), which the player has none of
            Assert.True(game.RunUntil(() => game.View<EnergyTipView>().TipText1.text == "Energy drink x1"), game.Log);
            // The button stays disabled because the player holds none of that item.
            Assert.False(game.View<EnergyTipView>().Btn1.enabled);
            Assert.Null(game.View<TeamChooseView>());
            Assert.False(game.Requested("Quest/ChooseHelper"));
        }
    }

    // A side event that costs nothing (map_event Cost []), repeatable and done once already, picks a team for one battle.
    [Fact]
    public void AFreeRepeatableEventDoneBeforePicksATeam()
    {
        using (var game = new Game("quest-auto"))
        {
            Tables(game);
            // The side event is built from MainEvent by string Replace, so each search string must
            // match MainEvent's text exactly or the event stays unchanged. The first Replace
            // includes the event_name, so only event_id becomes 10010102 and battle_id stays
            // 10010101. The other two turn event_type 1 into 2 and the 5-energy Cost into [].
            game.Table("map_event", "[" + MainEvent + "," + MainEvent.Replace("10010101,\"event_name\":\"First battle", "10010102,\"event_name\":\"Side battle")
                .Replace("\"event_type\":1", "\"event_type\":2").Replace("[{\"type\":\"ap\",\"id\":0,\"num\":5}]", "[]") + "]");
            // The Quest folder may not exist in this data set, so it is created before the answer
            // is written. In the Map.json data, each point id maps event ids to the times done, so
            // 10010102 here counts as done once.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(game.Server.DataFolder, "Quest"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(game.Server.DataFolder, "Quest", "Map.json"),
                "{\"code\":0,\"msg\":\"\",\"data\":{\"100101\":{\"10010102\":1}}}");
            var quest = OpenMap(game);
            quest.OnClickPoint(100101);
            Assert.True(game.RunUntil(() => game.View<MapEventListView>() != null), game.Log);
            var list = game.View<MapEventListView>();
            Assert.True(game.RunUntil(() => list.Grid.GetUsedCells().Count > 0), game.Log);
            list.OnCellClick(list.Grid, list.Grid.GetUsedCells()[0]);
            Assert.True(game.RunUntil(() => game.View<TeamChooseView>() != null), game.Log);
        }
    }

    // A side event (map_event event_type 2) whose prev event is not cleared yet shows its lock, naming that event,
    // and a click on it opens nothing: no team choice, no helper request.
    [Fact]
    public void ALockedEventShowsItsLockAndOpensNothing()
    {
        using (var game = new Game("quest"))
        {
            Tables(game);
            game.Table("map_event", "[" + MainEvent + ",{\"event_id\":10010102,\"event_name\":\"Side battle\",\"map_id\":1001,"
                + "\"explore_id\":100101,\"index\":2,\"event_type\":2,\"prev_event_id\":10010101,\"battle_id\":10010101,\"enemy_level\":1,"
                + "\"challenge_times\":-1,\"is_repeat\":1,\"AdvElement\":[],\"IntoCondition\":[],"
                + "\"Cost\":[{\"type\":\"ap\",\"id\":0,\"num\":5}],\"Reward\":[],\"ExtraReward\":[]}]");
            var quest = OpenMap(game);
            quest.OnClickPoint(100101);
            Assert.True(game.RunUntil(() => game.View<MapEventListView>() != null), game.Log);
            var list = game.View<MapEventListView>();
            Assert.True(game.RunUntil(() => list.Grid.GetUsedCells().Count > 0), game.Log);
            var side = (MapEventCell)list.Grid.GetUsedCells()[0];
            Assert.Equal("Side battle", side.Name.text);
            // The lock panel is LockText's parent, which is the blank cell itself.
            Assert.True(side.LockText.transform.parent.gameObject.activeSelf);
            // The lock names the prev event, 10010101, by its event_name.
            Assert.Equal("First battle", side.LockText.text);

            list.OnCellClick(list.Grid, side);

            // This wait is short and bounded, and its result is ignored because the team view is
            // expected never to open. The assertion on the next line is the check.
            game.RunUntil(() => game.View<TeamChooseView>() != null, 30);
            Assert.Null(game.View<TeamChooseView>());
            Assert.False(game.Requested("Quest/ChooseHelper"));
        }
    }

    // A point whose main line is cleared (latest_event_id 10010101) and that takes auto quests (map_explore
    // autoquest_type 1): its event list offers the auto quest, the dispatch screen picks the player's role and a time, the
    // confirm asks Quest/AutoQuest for that point, role and time, and on the answer the list shows the role away
    // and its countdown running to the answer's end time.
    [Fact]
    public void AnAutoQuestIsStartedOnAClearedPointWithARole()
    {
        using (var game = new Game("quest-auto"))
        {
            Tables(game);
            AutoQuestPoint(game);
            // The dispatch prefab's role cells are set on the asset before the map opens, so the
            // view built from it has role cells to show.
            var dispatch = Resources.Load<GameObject>("Prefabs/View/AutoQuestNewView").GetComponent<AutoQuestNewView>();
            dispatch.RoleTable.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/RoleIcon"); // the prefab's role cells
            var quest = OpenMap(game);
            quest.OnClickPoint(100101);
            Assert.True(game.RunUntil(() => game.View<MapEventListView>() != null), game.Log);
            var list = game.View<MapEventListView>();
            Assert.True(list.AutoQuestRoot.activeSelf);
            Assert.True(list.NoRole.activeSelf);

            list.OnAutoQuestClick();
            Assert.True(game.RunUntil(() => game.View<AutoQuestNewView>() != null), game.Log);
            var view = game.View<AutoQuestNewView>();
            Assert.Equal("1-1 Start", view.ExploreName.text);
            Assert.Equal("Aria", view.SelectRoleName.text);
            // the times of game_config MapExploreTime (1 h, 4 h), the first picked; the player picks 4 h
            view.TimeTable = Game.List<HListController>(view, "Prefabs/Cell/QuestTimeIcon", new Vector2(300, 100)); // the prefab's time cells
            view.RefreshUI();
            Assert.True(game.RunUntil(() => view.TimeTable.GetUsedCells().Count == 2), game.Log);
            // Cells are sorted by Index so that times[0] is the first time whatever order
            // GetUsedCells returns.
            var times = view.TimeTable.GetUsedCells().Cast<QuestTimeIcon>().OrderBy(c => c.Index).ToList();
            Assert.Equal(new[] { "1", "4" }, times.Select(c => c.timeTxt.text));
            Assert.True(times[0].SelectedTip.activeSelf);
            view.OnCellClick(view.TimeTable, times[1]);
            // Exactly one cell is selected, and it is index 1 (4 h).
            Assert.True(game.RunUntil(() => view.TimeTable.GetUsedCells().Cast<QuestTimeIcon>().Where(c => c.SelectedTip.activeSelf).Select(c => c.Index).SequenceEqual(new[] { 1 })), game.Log);

            // the server's answer: the role is away for an hour from now
            int end = GameTimeTool.ServerTime() + 3600;
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(game.Server.DataFolder, "Quest"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(game.Server.DataFolder, "Quest", "AutoQuest.json"),
                "{\"code\":0,\"msg\":\"\",\"data\":{\"auto_quest\":{\"explore_id\":100101,\"role_id\":\"1001\",\"endtime\":" + end
                + ",\"time_index\":0,\"cd\":3600}}}");
            view.OnClickConfirm();

            Assert.True(game.RunUntil(() => game.View<AutoQuestNewView>() == null), game.Log);
            string sent;
            lock (game.Server.Requests) sent = game.Server.Requests.Last(r => r.Key == "Quest/AutoQuest").Value;
            Assert.Contains("100101", sent);
            Assert.Contains("1001", sent);
            // The sent index is the picked cell's Index, 1, not the hours.
            Assert.Contains("time_index=1", sent);
            Assert.True(AutoQuestModel.AutoQuestDict.ContainsKey(100101));
            Assert.True(game.RunUntil(() => list.HaveRole.activeSelf), game.Log);
            Assert.False(list.NoRole.activeSelf);
            // The view keeps the end on the local clock, which is the server's end minus
            // ServerTimeOffset. For example, an end of 5000 with an offset of 20 gives an EndTime
            // of 4980.
            Assert.Equal(end - GameTimeTool.ServerTimeOffset, list.AutoQuestTimeDown.EndTime);
            // Either 01:00:00 or 00:59:xx is accepted, since a second may pass between taking end
            // and the first draw.
            Assert.Matches("^(01:00:00|00:59:[0-5][0-9])$", list.AutoQuestTimeDown.Text.text);
            // and it runs: a second later it is under the hour
            Assert.True(game.RunUntil(() => list.AutoQuestTimeDown.Text.text.StartsWith("00:59:"), 3000), list.AutoQuestTimeDown.Text.text);
        }
    }

    // point 1-1 of map 1001 takes auto quests (map_explore autoquest_type 1)
    private static void AutoQuestPoint(Game game)
    {
        game.Table("map_explore", "[{\"explore_id\":100101,\"map_id\":1001,\"index\":1,\"description\":\"A quiet start\","
            + "\"explore_tag\":\"1-1\",\"explore_name\":\"Start\",\"finish_event_id\":10010101,\"times\":-1,\"times_refresh_type\":0,"
            + "\"hour\":[],\"weekday\":[],\"autoquest_type\":1,\"story_event_pic\":\"\",\"Condition\":[],\"ConditionExplore\":[],"
            + "\"position\":[0,0],\"Reward\":[],\"BossType\":[],\"enemy_info_id\":0}]");
    }

    // The player's level allows as many auto quests at once as its user_lvup row's map_explore (1 at level 1): with
    // two running elsewhere, the event list's dispatch says so (text 11600001) and opens no dispatch screen.
    [Fact]
    public void AtTheLevelsAutoQuestLimitNoDispatchOpens()
    {
        using (var game = new Game("quest-auto-full"))
        {
            Tables(game);
            AutoQuestPoint(game);
            game.Table("text", "[{\"ID\":11600001,\"description\":\"No more auto quests at your level\"}]");
            var quest = OpenMap(game);
            // The quest-auto-full data already has two running, which is past the level 1 limit of
            // 1.
            Assert.Equal(2, AutoQuestModel.AutoQuestDict.Count);
            quest.OnClickPoint(100101);
            Assert.True(game.RunUntil(() => game.View<MapEventListView>() != null), game.Log);

            game.View<MapEventListView>().OnAutoQuestClick();

            Assert.True(game.RunUntil(() => Game.Tip("No more auto quests at your level")), game.Log);
            // A short bounded wait for a view that should not open. Only the assertion after it
            // counts.
            game.RunUntil(() => game.View<AutoQuestNewView>() != null, 30);
            Assert.Null(game.View<AutoQuestNewView>());
            Assert.False(game.Requested("Quest/AutoQuest"));
        }
    }

    // Two dispatches from User/IntoGame (tests/data/quest-auto-done): 1-1's is done, 1-2's runs until 2033. The quest
    // map's auto button lists them in AutoQuestListView, each cell's timer running from its end time; a click on the
    // done one asks Quest/FinishAutoQuest for its point, the role comes back and its result (changed.reward) opens
    // in the reward list; the slot it leaves opens CanAutoQuestView, the maps to dispatch to.
    [Fact]
    public void TheAutoQuestListShowsTheDispatchesAndADoneOnesResultIsTaken()
    {
        using (var game = new Game("quest-auto-done"))
        {
            var list = OpenAutoQuestList(game);
            var done = list.Grid.GetUsedCells().Cast<AutoQuestIcon>().First(c => c.Name.text == "1-1 Start");
            var running = list.Grid.GetUsedCells().Cast<AutoQuestIcon>().First(c => c.Name.text == "1-2 Woods");
            Assert.True(game.RunUntil(() => done.RestTime.text == "Done"), done.RestTime.text);
            Assert.True(done.CompletedTag.activeSelf);
            Assert.False(running.CompletedTag.activeSelf);
            string first = running.RestTime.text;
            Assert.StartsWith("Back in ", first);
            // Up to 3000 is allowed for the timer to tick at least once.
            Assert.True(game.RunUntil(() => running.RestTime.text != first, 3000), first);

            list.OnCellClick(list.Grid, done);

            Assert.True(game.RunUntil(() => game.View<BatchRewardListView>() != null), game.Log);
            string sent;
            lock (game.Server.Requests) sent = game.Server.Requests.Last(r => r.Key == "Quest/FinishAutoQuest").Value;
            Assert.Contains("100101", sent);
            Assert.False(AutoQuestModel.AutoQuestDict.ContainsKey(100101));
            Assert.False(AutoQuestModel.RoleInAutoQuest("1001"));
            // The 500 gold comes from the FinishAutoQuest answer's changed.reward.
            Assert.Equal(500, RewardModel.m_Gold.num);
            // the list now holds the one still away
            Assert.True(game.RunUntil(() => list.Grid.GetUsedCells().Cast<AutoQuestIcon>().Count(c => c.InfoGo.activeSelf) == 1), game.Log);
            Assert.Equal("1-2 Woods", list.Grid.GetUsedCells().Cast<AutoQuestIcon>().Single(c => c.InfoGo.activeSelf).Name.text);
            // and its free slot opens the choice of maps to dispatch to: map 1, its one cleared point (1-1) free again
            list.OnCellClick(list.Grid, list.Grid.GetUsedCells().Cast<AutoQuestIcon>().Single(c => c.NoInfo.activeSelf));
            Assert.True(game.RunUntil(() => game.View<CanAutoQuestView>() != null), game.Log);
            var maps = game.View<CanAutoQuestView>();
            // No point of map 1 is dispatched now that 1-1 is back, out of its one cleared point.
            Assert.True(game.RunUntil(() => maps.mapCell.PointCount.text == "0/1"), game.Log);
            Assert.Equal("Map 1", maps.mapCell.MapName.text);
            // One dispatch still runs out of two open slots.
            Assert.Equal("1/2", maps.questNum.text);
        }
    }

    // A dispatch not yet done is not finished: its cell opens AutoQuestOverView with its time left (no finish button)
    // and asks nothing, and its cancel calls the role back; a slot above the player's level (user_lvup map_explore 3 at level 3) shows its lock and a click
    // on it opens nothing.
    [Fact]
    public void ARunningDispatchIsNotFinishedAndALockedSlotOpensNothing()
    {
        using (var game = new Game("quest-auto-done"))
        {
            var list = OpenAutoQuestList(game);
            // There are three cells: the two dispatches and one slot still locked above the
            // player's level.
            var cells = list.Grid.GetUsedCells().Cast<AutoQuestIcon>().ToList();
            var running = cells.First(c => c.Name.text == "1-2 Woods");
            // Single requires exactly one locked cell.
            var locked = cells.Single(c => c.LockGo.activeSelf);
            // Text 11600011's {0} is filled with the level 3 that opens the slot.
            Assert.Equal("Opens at Lv.3", locked.LockTip.text);

            list.OnCellClick(list.Grid, locked);
            // A short bounded wait. No map choice should open for a locked slot.
            game.RunUntil(() => game.View<CanAutoQuestView>() != null, 30);
            Assert.Null(game.View<CanAutoQuestView>());

            list.OnCellClick(list.Grid, running);
            Assert.True(game.RunUntil(() => game.View<AutoQuestOverView>() != null), game.Log);
            var over = game.View<AutoQuestOverView>();
            Assert.Equal("Bram", over.RoleName.text);
            // Only the start is checked. The time left depends on when the test runs.
            Assert.Matches("^[0-9]", over.RestTime.text);
            Assert.False(over.FinishBtn.gameObject.activeSelf);
            Assert.True(AutoQuestModel.AutoQuestDict.ContainsKey(100102));
            Assert.False(game.Requested("Quest/FinishAutoQuest"));

            // called back early: Quest/CancelAutoQuest, the role is free and the list shows the slot free
            over.OnClickCancel();
            Assert.True(game.RunUntil(() => game.View<AutoQuestOverView>() == null), game.Log);
            Assert.True(game.Requested("Quest/CancelAutoQuest"));
            Assert.False(AutoQuestModel.RoleInAutoQuest("1002"));
            Assert.True(game.RunUntil(() => list.Grid.GetUsedCells().Cast<AutoQuestIcon>().All(c => c.Name.text != "1-2 Woods" || !c.InfoGo.activeSelf)), game.Log);
        }
    }

    // A finished dispatch may meet an encounter (the answer's encounter, map_encounter 9001 on map 1001): the map opens
    // again with the encounter's point, its countdown running and its opening animation (EncounterAnimView) playing
    // into its loop; the point opens EncounterBattleEnterView telling the fight, and its enter picks a team and a
    // helper and begins it through Quest/EncounterBegin.
    [Fact]
    public void AnEncounterMetOnADispatchShowsOnTheMapAndItsBattleIsEntered()
    {
        using (var game = new Game("quest-auto-done"))
        {
            game.Table("map_encounter", "[{\"event_id\":9001,\"map_id\":1001,\"name\":\"Wild boar\",\"description\":\"It charges\","
                + "\"enemy_level\":7,\"enemy_wave\":2,\"is_rare\":1,\"pic_name_bg\":\"\",\"pic_name_fg\":\"\",\"position\":[10,20],"
                + "\"script_after\":\"\",\"times\":-1,\"times_limit\":1000000000,\"Cost\":[{\"type\":\"ap\",\"id\":0,\"num\":5}]}]");
            // The encounter point's open and loop children are added to the prefab asset once.
            // Later tests find them already there.
            var point = Resources.Load<GameObject>("Prefabs/View/QuestView").GetComponent<QuestView>().PointTemple2; // the prefab's encounter point
            if (point.transform.Find("open") == null)
            {
                foreach (var effect in new[] { "open", "loop" }) new GameObject(effect).transform.SetParent(point.transform);
            }
            var list = OpenAutoQuestList(game);
            // trigger_time and times_limit are both 1000000000, so the encounter ends at
            // 2000000000 and is still running when the map reopens.
            string encounter = "{\"event_id\":9001,\"trigger_time\":1000000000,\"try_times\":0}";
            string quest = System.IO.Path.Combine(game.Server.DataFolder, "Quest");
            // The finish answer carries the encounter, and the later Quest/Map answer carries it
            // again as user_encounter. Both files must be written before the click that sends
            // those requests.
            System.IO.File.WriteAllText(System.IO.Path.Combine(quest, "FinishAutoQuest.json"),
                "{\"code\":0,\"msg\":\"\",\"data\":{\"changed\":{\"reward\":{\"gold\":500}},\"encounter\":" + encounter + "}}");
            System.IO.File.WriteAllText(System.IO.Path.Combine(quest, "Map.json"), "{\"code\":0,\"msg\":\"\",\"data\":{\"user_encounter\":" + encounter + "}}");

            list.OnCellClick(list.Grid, list.Grid.GetUsedCells().Cast<AutoQuestIcon>().First(c => c.Name.text == "1-1 Start"));

            Assert.True(game.RunUntil(() => game.View<EncounterAnimView>() != null), game.Log);
            var shown = game.View<EncounterAnimView>().EncounterPoint;
            Assert.True(shown.Find("open").gameObject.activeSelf);
            // The position comes from map_encounter's [10,20], with z always 0.
            Assert.Equal(new Vector3(10, 20, 0), shown.localPosition);
            Assert.Matches("^[0-9]+:[0-9]{2}:[0-9]{2}$", shown.GetComponentInChildren<CoolDown>().Text.text);
            // Waits up to 3000 for the opening animation to end and hand over to the loop.
            Assert.True(game.RunUntil(() => game.View<EncounterAnimView>() == null, 3000), game.Log);
            Assert.True(shown.Find("loop").gameObject.activeSelf);

            game.View<QuestView>().OnClickEncounter();
            Assert.True(game.RunUntil(() => game.View<EncounterBattleEnterView>() != null), game.Log);
            var enter = game.View<EncounterBattleEnterView>();
            Assert.True(game.RunUntil(() => enter.Title.text == "Wild boar"), game.Log);
            Assert.Equal("7", enter.Level.text);
            Assert.Equal("5", enter.Cost.text);

            enter.OnEnterClick();
            Assert.True(game.RunUntil(() => game.View<TeamChooseView>() != null), game.Log);
            game.View<TeamChooseView>().OnClickConfirm();
            Assert.True(game.RunUntil(() => game.View<QuestHelperView>() != null), game.Log);
            // A bare row keeps the default Index 0, the first helper.
            var helper = new GameObject("Helper0").AddComponent<QuestHelperItem>();
            game.View<QuestHelperView>().OnCellClick(game.View<QuestHelperView>().Grid, helper);
            Assert.True(game.RunUntil(() => game.Requested("Quest/EncounterBegin")), game.Log);
            string begin;
            lock (game.Server.Requests) begin = game.Server.Requests.Last(r => r.Key == "Quest/EncounterBegin").Value;
            Assert.Contains("9001", begin);
        }
    }

    // An encounter lasts its times_limit from its trigger (an hour here): while it lasts its point is on the map and the
    // entry a prefab's SysMonitor (Encounter) watches shows, and with too little energy its enter opens the energy tip;
    // once past, the entry hides and its enter tells that time is up (text 10102052): no team choice.
    [Fact]
    public void AnEncounterPastItsTimeIsGoneAndCannotBeEntered()
    {
        using (var game = new Game("quest"))
        {
            Tables(game);
            game.Table("text", "[{\"ID\":10102052,\"description\":\"Time is up\"}]");
            game.Table("map_encounter", "[{\"event_id\":9001,\"map_id\":1001,\"name\":\"Wild boar\",\"description\":\"\",\"enemy_level\":7,"
                + "\"enemy_wave\":2,\"is_rare\":0,\"pic_name_bg\":\"\",\"pic_name_fg\":\"\",\"position\":[10,20],\"script_after\":\"\","
                + "\"times\":1,\"times_limit\":3600,\"Cost\":[{\"type\":\"ap\",\"id\":0,\"num\":5}]}]");
            System.IO.File.WriteAllText(System.IO.Path.Combine(game.Server.DataFolder, "Quest", "Map.json"), "{\"code\":0,\"msg\":\"\",\"data\":"
                + "{\"user_encounter\":{\"event_id\":9001,\"trigger_time\":" + GameTimeTool.ServerTime() + ",\"try_times\":0}}}");
            var left = Resources.Load<GameObject>("Prefabs/View/EncounterBattleEnterView").GetComponent<EncounterBattleEnterView>().LeftCount;
            // A UIText is added only when the prefab's LeftCount object has no Text. Format {0}
            // then shows the bare count.
            if (left.GetComponent<UnityEngine.UI.Text>() == null) left.gameObject.AddComponent<UIText>(); // the prefab's tries-left text
            left.format = "{0}";
            var quest = OpenMap(game);
            // The entry stays inactive while the SysMonitor is added and set up. Unity runs a
            // component's Awake and OnEnable only when its object becomes active, so
            // SetActive(true) is the first time the monitor sees SysName and Target.
            var entry = new GameObject("EncounterEntry");
            entry.SetActive(false);
            var monitor = entry.AddComponent<SysMonitor>();
            monitor.SysName = SysMonitor.SysClassName.Encounter;
            monitor.Target = new GameObject("EncounterButton");
            // Activating the entry here is where the monitor first reads its settings.
            entry.SetActive(true);
            Assert.True(game.RunUntil(() => monitor.Target.activeSelf), game.Log);
            // Instantiated points carry Unity's "(Clone)" suffix.
            Assert.Contains(quest.PointNode.GetComponentsInChildren<CoolDown>(), c => c.name == "PointTemple2(Clone)"); // its point
            // One short of the encounter's cost of 5, with no recovery time passed.
            PlayerModel.ap = 4;
            PlayerModel.ap_updatetime = (int)GameTimeTool.ServerTime();
            quest.OnClickEncounter();
            Assert.True(game.RunUntil(() => game.View<EncounterBattleEnterView>() != null), game.Log);
            game.View<EncounterBattleEnterView>().OnEnterClick();
            Assert.True(game.RunUntil(() => game.View<EnergyTipView>() != null), game.Log);

            // Moving the trigger back by the whole times_limit (3600) puts the encounter's end,
            // trigger plus 3600, at the present server time. It counts as past with no real
            // waiting.
            PlayerModel.encounter.trigger_time -= 3600; // an hour on
            Assert.True(game.RunUntil(() => !monitor.Target.activeSelf), game.Log);
            game.View<EncounterBattleEnterView>().OnEnterClick();
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null && game.View<AlertView>().MsgText.text == "Time is up"), game.Log);
            Assert.Null(game.View<TeamChooseView>());
        }
    }

    // An explore map's (map_type 1) point refreshed daily (times_refresh_type 1) is a daily boss: the quest map
    // switches to the explore map, the point's event (challenge_times 3) opens DailyBossView telling the boss of its
    // battle (battle, enemy, enemy_info) and the tries it has, and its OK picks a team for that event.
    [Fact]
    public void ADailyBossPointOpensTheDailyBossAndItsFight()
    {
        using (var game = new Game("quest"))
        {
            var boss = OpenDailyBoss(game);
            Assert.Equal("Golem", boss.bossName.text);
            Assert.Equal("A stone guard", boss.introduce.text);
            Assert.Equal("3", boss.haveCount.text);
            Assert.Equal("3", boss.count.text);
            boss.OnOkClick();
            Assert.True(game.RunUntil(() => game.View<TeamChooseView>() != null), game.Log);
            // The event this team is picked for is the daily boss's, not MainEvent's.
            Assert.Equal(40010101, QuestRequest.BattleEventId);
        }
    }

    // With its three tries used today (Quest/Map: the event done 3 times) the daily boss shows none left, and its OK
    // says so (text 10200044) and picks no team.
    [Fact]
    public void ADailyBossWithNoTriesLeftPicksNoTeam()
    {
        using (var game = new Game("quest"))
        {
            game.Table("text", "[{\"ID\":10200044,\"description\":\"No tries left today\"}]");
            // Event 40010101 at point 400101 counts as done 3 times, which uses all of its
            // challenge_times 3.
            System.IO.File.WriteAllText(System.IO.Path.Combine(game.Server.DataFolder, "Quest", "Map.json"),
                "{\"code\":0,\"msg\":\"\",\"data\":{\"400101\":{\"40010101\":3}}}");
            var boss = OpenDailyBoss(game);
            Assert.Equal("0", boss.count.text);

            boss.OnOkClick();

            Assert.True(game.RunUntil(() => Game.Tip("No tries left today")), game.Log);
            Assert.Null(game.View<TeamChooseView>());
        }
    }

    /// <summary>
    /// Opens the Caves den's only event from the list and returns the DailyBossView it opens. The
    /// map and event tables are built on the shared strings.
    /// </summary>
    private static DailyBossView OpenDailyBoss(Game game)
    {
        Tables(game);
        game.Table("map", "[{\"map_id\":1001,\"map_name\":\"Map 1\",\"map_type\":0,\"Condition\":[],\"hour\":[],\"weekday\":[],\"resource_id\":3001,"
            + "\"sort\":1},{\"map_id\":4001,\"map_name\":\"Caves\",\"map_type\":1,\"Condition\":[],\"hour\":[],\"weekday\":[],\"resource_id\":3001,\"sort\":2}]");
        // Point always writes map_id 1001, so the den is moved to map 4001 by Replace. Its
        // times_refresh_type 0 becomes 1, which makes it the daily refresh point.
        game.Table("map_explore", "[" + Point(100101, 1, "1-1", "Start") + "," + Point(400101, 1, "D-1", "Golem's den")
            .Replace("\"map_id\":1001", "\"map_id\":4001").Replace("\"times_refresh_type\":0", "\"times_refresh_type\":1") + "]");
        // Replacing "10010101" everywhere moves both event_id and battle_id to 40010101, which the
        // battle table below uses. The map and point ids are moved as one fragment, so MainEvent
        // must keep map_id right before explore_id.
        game.Table("map_event", "[" + MainEvent + "," + MainEvent.Replace("10010101", "40010101").Replace("\"map_id\":1001,\"explore_id\":100101", "\"map_id\":4001,\"explore_id\":400101")
            .Replace("\"event_type\":1", "\"event_type\":2").Replace("\"challenge_times\":-1", "\"challenge_times\":3").Replace("First battle", "Golem") + "]");
        game.Table("battle", "[{\"wave_id\":1,\"battle_id\":40010101,\"enemy_ids\":[1],\"bg\":\"\",\"bgm\":\"\"}]");
        game.Table("enemy", "[{\"enemy_id\":1,\"enemy_info_id\":2001,\"level\":5,\"hp\":100}]");
        game.Table("enemy_info", "[{\"enemy_info_id\":2001,\"enemy_name\":\"Golem\",\"description\":\"A stone guard\",\"resource_id\":1}]");
        var quest = OpenMap(game);
        // Map 4001 (map_type 1) is the explore map this switches to, and its title is the map_name
        // Caves.
        quest.OnSwitchExplore();
        Assert.True(game.RunUntil(() => game.View<QuestView>() != null && game.View<QuestView>().MapTitle.text == "Caves"), game.Log);
        game.View<QuestView>().OnClickPoint(400101);
        Assert.True(game.RunUntil(() => game.View<MapEventListView>() != null), game.Log);
        var list = game.View<MapEventListView>();
        Assert.True(game.RunUntil(() => list.Grid.GetUsedCells().Count > 0), game.Log);
        list.OnCellClick(list.Grid, list.Grid.GetUsedCells()[0]);
        Assert.True(game.RunUntil(() => game.View<DailyBossView>() != null), game.Log);
        return game.View<DailyBossView>();
    }

    /// <summary>
    /// Two roles are loaded, Aria (1001) and Bram (1002), both with skin 1001. The list is rebuilt
    /// on the AutoQuestIcon prefab and waits for its three cells.
    /// </summary>
    private static AutoQuestListView OpenAutoQuestList(Game game)
    {
        Tables(game);
        // This replaces Tables' one-role table.
        game.Table("role", "[{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"element\":1,\"skin_default\":1001,\"SkillIds\":[],\"role_bup\":0},"
            + "{\"role_id\":1002,\"role_name\":\"Bram\",\"rarity\":3,\"element\":1,\"skin_default\":1001,\"SkillIds\":[],\"role_bup\":0}]");
        game.Table("map_explore", "[" + Point(100101, 1, "1-1", "Start") + "," + Point(100102, 2, "1-2", "Woods") + "]");
        game.Table("text", "[{\"ID\":11600025,\"description\":\"Done\"},{\"ID\":11600010,\"description\":\"Back in \"},"
            + "{\"ID\":11600011,\"description\":\"Opens at Lv.{0}\"}]");
        var quest = OpenMap(game);
        quest.OnClickAutos();
        Assert.True(game.RunUntil(() => game.View<AutoQuestListView>() != null), game.Log);
        var list = game.View<AutoQuestListView>();
        list.Grid = Game.List<VListController>(list, "Prefabs/Cell/AutoQuestIcon", new Vector2(464, 700)); // the prefab's dispatch cells
        list.RefreshUI();
        Assert.True(game.RunUntil(() => list.Grid.GetUsedCells().Count == 3), game.Log);
        return list;
    }

    /// <summary>
    /// Every point is on map 1001, finishes on MainEvent (10010101) and takes auto quests. Its
    /// position is [0, index], so index 2 sits at [0,2].
    /// </summary>
    private static string Point(int id, int index, string tag, string name)
    {
        return "{\"explore_id\":" + id + ",\"map_id\":1001,\"index\":" + index + ",\"description\":\"\",\"explore_tag\":\"" + tag
            + "\",\"explore_name\":\"" + name + "\",\"finish_event_id\":10010101,\"times\":-1,\"times_refresh_type\":0,\"hour\":[],"
            + "\"weekday\":[],\"autoquest_type\":1,\"story_event_pic\":\"\",\"Condition\":[],\"ConditionExplore\":[],"
            + "\"position\":[0," + index + "],\"Reward\":[],\"BossType\":[],\"enemy_info_id\":0}";
    }

    /// <summary>
    /// The main-line event of point 100101, costing 5 energy and giving 100 gold. Other events are
    /// made from it by Replace on exact fragments, so editing its text can change them without any
    /// error.
    /// </summary>
    private const string MainEvent = "{\"event_id\":10010101,\"event_name\":\"First battle\",\"map_id\":1001,\"explore_id\":100101,"
        + "\"index\":1,\"event_type\":1,\"prev_event_id\":0,\"battle_id\":10010101,\"enemy_level\":1,\"challenge_times\":-1,"
        + "\"is_repeat\":1,\"AdvElement\":[],\"IntoCondition\":[],\"Cost\":[{\"type\":\"ap\",\"id\":0,\"num\":5}],"
        + "\"Reward\":[{\"type\":\"gold\",\"id\":0,\"num\":100}],\"ExtraReward\":[]}";
}
