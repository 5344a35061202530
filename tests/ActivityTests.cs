/*
 * Drives the game's views against a local server through the Game helper and checks what they
 * show, what they post and what the models hold afterwards. Each test logs in a fresh Game; the
 * multi-boss and boss-activity classes first replace config tables. The test then calls a view's
 * click handler and pumps frames with RunUntil until a view opens, closes or a tip appears, and
 * finally asserts on view texts, the server's recorded requests and model fields. Where a view
 * needs a list or parts that only its real prefab holds, the test builds the list with Game.List,
 * or changes the prefab loaded through Resources.Load before the view is opened so that the opened
 * view carries them. Each game is disposed by its using declaration when its test ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Events that HomeView opens directly. Tasks: the tasks button asks Task/TaskList and opens MissionListView; a
// finished task is claimed through Task/CompletedTask (a tip tells what came), an unfinished one leads to where it is done.
// Daily activity: User/IntoGame's "act" lists the events on now in DailyActivityView (one that has ended is left out).
// Cooking: the cook button asks Cook/CookRecord and opens CookingView; a cookbook's default recipe is paid through
// Cook/Cooking and CookingResultView shows the materials and the dish; too few materials get the code's message.
// Memories: the gallery button lists User/IntoGame's memories in MemoryView, rarest first, and sorts them as the player picks.
// Multi-boss: the multi-boss button asks Boss/Info and opens MultyBossView with the fights left today.
public class ActivityTests
{
    /// <summary>
    /// Gives a fresh logged-in game for each test. No tables are replaced here, unlike the LoggedIn
    /// of the two classes below, which call Table before LogIn.
    /// </summary>
    private static Game LoggedIn()
    {
        var game = new Game("activity");
        game.LogIn();
        return game;
    }

    /// <summary>
    /// Gives the body of the latest request to a route. The read is locked on the Requests list,
    /// which the server side fills while frames run. Last throws if the route was never asked, so
    /// callers first wait for the view or tip that its answer leads to.
    /// </summary>
    private static string LastPost(Game game, string route)
    {
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == route).Value;
    }

    /// <summary>
    /// Runs n frames, five by default. The condition never holds, so RunUntil stops only when its
    /// limit runs out; this lets answers and layouts settle before the next check.
    /// </summary>
    private static void Frames(Game game, int n = 5) { game.RunUntil(() => false, n); }

    /// <summary>
    /// Opens the task list from the home button and waits for MissionListView. The test then sets
    /// the view's Table to a list built from the task cell prefab. RefreshUI must come after that
    /// assignment so the cells are made in the new list, and the frames let them be laid out.
    /// </summary>
    private static MissionListView OpenTasks(Game game)
    {
        game.View<HomeView>().OnClickTasks();
        Assert.True(game.RunUntil(() => game.View<MissionListView>() != null), game.Log);
        var view = game.View<MissionListView>();
        view.Table = Game.List<VListController>(view, "Prefabs/Cell/MissionIconNew", new Vector2(864, 1200), TableCellDefaultPos.Bottom); // the prefab's list of task cells
        view.RefreshUI();
        Frames(game);
        return view;
    }

    /// <summary>
    /// Finds the used cell with that title. First throws if no cell matches, so a missing task
    /// fails the test at this call.
    /// </summary>
    private static MissionIconNew TaskCell(MissionListView view, string title)
    {
        return view.Table.GetUsedCells().Cast<MissionIconNew>().First(c => c.Title.text == title);
    }

    [Fact]
    public void TasksListTheServersMissionsAndAFinishedOneIsClaimed()
    {
        using var game = LoggedIn();
        var view = OpenTasks(game);

        // The cells are ordered by Index so that the checks follow the list's order rather than
        // the order GetUsedCells returns them in.
        var cells = view.Table.GetUsedCells().Cast<MissionIconNew>().OrderBy(c => c.Index).ToList();
        Assert.Equal(new[] { "Log in", "Gather roles" }, cells.Select(c => c.Title.text));
        Assert.Equal("Have 5 roles", cells[1].Content.text);
        // The finished task shows both its claim button and its done mark. The unfinished one
        // hides the claim button and shows the jump button instead.
        Assert.True(cells[0].GatherBtn.activeSelf);
        Assert.True(cells[0].CompleteState.activeSelf);
        Assert.False(cells[1].GatherBtn.activeSelf);
        Assert.True(cells[1].JumpBtn.activeSelf);

        // Claiming posts Task/CompletedTask. The wait is on the tip because the tip is the visible
        // end of that round trip; the post must then carry task 101 and the tip must name the
        // reward.
        cells[0].OnGatherClick();
        Assert.True(game.RunUntil(() => Game.Tips().Length > 0), game.Log);
        Assert.Contains("task_id=101", LastPost(game, "Task/CompletedTask"));
        Assert.Equal(new[] { "Gold x100" }, Game.Tips());
        Frames(game);
        // After the claim, task 101's model has finish false. Frames runs first so the view
        // updates before the cell is found again by its title and checked for a hidden claim
        // button.
        Assert.False(UserModel<MissionModel, TaskConfig>.Get("101").finish);
        Assert.False(TaskCell(view, "Log in").GatherBtn.activeSelf);
    }

    [Fact]
    public void AnUnfinishedTaskIsNotClaimedButLeadsToWhereItIsDone()
    {
        using var game = LoggedIn();
        var view = OpenTasks(game);

        // Clicking the unfinished task opens RoleListView and claims nothing. No
        // Task/CompletedTask is posted, and the finished task 101 keeps finish true because it was
        // never claimed.
        TaskCell(view, "Gather roles").OnGatherClick();
        Assert.True(game.RunUntil(() => game.View<RoleListView>() != null), game.Log);
        Assert.False(game.Requested("Task/CompletedTask"));
        Assert.True(UserModel<MissionModel, TaskConfig>.Get("101").finish);
    }

    [Fact]
    public void DailyActivityListsTheEventsOnNow()
    {
        using var game = LoggedIn();
        game.View<HomeView>().OnClickDailyActivity();
        Assert.True(game.RunUntil(() => game.View<DailyActivityView>() != null), game.Log);
        var view = game.View<DailyActivityView>();
        view.Table = Game.List<VListController>(view, "Prefabs/Cell/DailyActivityCell", new Vector2(864, 1000), TableCellDefaultPos.Bottom); // the prefab's list of events
        view.RefreshUI();
        Frames(game);

        // A single cell comes back, and both its name and its description come from the event that
        // is on now.
        var cells = view.Table.GetUsedCells().Cast<DailyActivityCell>().ToList();
        Assert.Equal(new[] { "Harvest festival" }, cells.Select(c => c.NameText.text));
        Assert.Equal("Farms yield x2", cells[0].DescText.text);
    }

    /// <summary>
    /// Does for the cook view what OpenTasks does for tasks: click, wait, set a cookbook list built
    /// from its prefab, refresh, then run frames.
    /// </summary>
    private static CookingView OpenCooking(Game game)
    {
        game.View<HomeView>().OnClickCook();
        Assert.True(game.RunUntil(() => game.View<CookingView>() != null), game.Log);
        var view = game.View<CookingView>();
        view.Table = Game.List<VListController>(view, "Prefabs/Cell/CookBookIcon", new Vector2(864, 600), TableCellDefaultPos.Bottom); // the prefab's shelf of cookbooks
        view.RefreshUI();
        Frames(game);
        return view;
    }

    // The result screen's effect, as only its real prefab holds it: the sprites of the three materials and the dish.
    private static void DressCookingResult()
    {
        // The changes go onto the loaded prefab, so a CookingResultView opened after this call
        // carries them; the method must therefore run before OnClickCook.
        var prefab = Resources.Load<GameObject>("Prefabs/View/CookingResultView").GetComponent<CookingResultView>();
        var effect = new GameObject("cooking_result");
        effect.transform.SetParent(prefab.cookingResult.transform, false);
        // Each path is walked part by part. A child made by an earlier path is reused: the first
        // three paths share "GameObject", so it is made once. Missing parts are created, and the
        // last part of each path gets the SpriteRenderer.
        foreach (string path in new[] { "GameObject/New Sprite (2)", "GameObject/New Sprite (3)", "GameObject/New Sprite (4)", "GameObject (1)/burstrcore (2)/New Sprite" })
        {
            Transform parent = effect.transform;
            foreach (string part in path.Split('/'))
            {
                Transform child = parent.Find(part);
                if (child == null)
                {
                    child = new GameObject(part).transform;
                    child.SetParent(parent, false);
                }
                parent = child;
            }
            parent.gameObject.AddComponent<SpriteRenderer>();
        }
        // MatIcons gets three null slots. The cooking test later reads
        // result.MatIcons[i].gameObject, which only works if the opened view has set each slot.
        prefab.cookingResult.Asset = effect;
        prefab.MatIcons = new UISpriteRenderer[3];
    }

    [Fact]
    public void CookingPaysTheRecipesMaterialsForTheDish()
    {
        using var game = LoggedIn();
        var view = OpenCooking(game);

        var books = view.Table.GetUsedCells().Cast<CookBookIcon>().ToList();
        Assert.Equal(new[] { "Soup cookbook" }, books.Select(b => b.BookName.text));
        // Picking the only cookbook marks it selected. OnClickCook needs a picked book, as the
        // next test shows.
        books[0].OnCellClick();
        Frames(game);
        Assert.True(books[0].SelectedGo.activeSelf);

        DressCookingResult();
        // Cooking posts Cook/Cooking with recipe 501 and its materials 601 and 602 joined by an
        // underscore. Afterwards the player holds none of 601 and one of dish 701.
        view.OnClickCook();
        Assert.True(game.RunUntil(() => game.View<CookingResultView>() != null), game.Log);
        var result = game.View<CookingResultView>();
        Assert.True(result.MatIcons[0].gameObject.activeSelf);
        Assert.True(result.MatIcons[1].gameObject.activeSelf);
        Assert.False(result.MatIcons[2].gameObject.activeSelf); // the recipe's third place is empty
        Assert.Contains("recipe_id=501", LastPost(game, "Cook/Cooking"));
        Assert.Contains("item_ids=601_602", LastPost(game, "Cook/Cooking"));
        Assert.Equal(0, ItemModel.GetCount(601));
        Assert.Equal(1, ItemModel.GetCount(701));
    }

    [Fact]
    public void CookingWithoutTheMaterialsGetsTheCodesMessageAndSendsNothing()
    {
        using var game = LoggedIn();
        var view = OpenCooking(game);
        view.OnClickCook(); // no cookbook picked yet: nothing happens
        Frames(game);
        Assert.False(game.Requested("Cook/Cooking"));

        // The first used cell is the only cookbook. This first cook succeeds and spends the
        // materials.
        view.Table.GetUsedCells()[0].OnCellClick();
        DressCookingResult();
        view.OnClickCook();
        Assert.True(game.RunUntil(() => game.View<CookingResultView>() != null), game.Log);
        // sent counts the Cook/Cooking posts so far. After the second cook fails, the count must
        // stay the same, which shows the material check comes before any post.
        int sent;
        lock (game.Server.Requests) sent = game.Server.Requests.Count(r => r.Key == "Cook/Cooking");

        view.OnClickCook(); // the carrot and the onion went into the soup
        Assert.True(game.RunUntil(() => Game.Tips().Length > 0), game.Log);
        Assert.Equal(new[] { "Not enough materials" }, Game.Tips());
        Frames(game);
        lock (game.Server.Requests) Assert.Equal(sent, game.Server.Requests.Count(r => r.Key == "Cook/Cooking"));
    }

    /// <summary>
    /// Gives the memory cell names in Index order. The cast throws if the grid holds any other kind
    /// of cell.
    /// </summary>
    private static string[] Memories(MemoryView view)
    {
        return view.Grid.GetUsedCells().OrderBy(c => c.Index).Select(c => ((MemoryIcon)c).Name.text).ToArray();
    }

    [Fact]
    public void MemoriesAreListedRarestFirstAndSortedAsThePlayerPicks()
    {
        using var game = LoggedIn();
        game.View<HomeView>().OnClickIllustation();
        Assert.True(game.RunUntil(() => game.View<MemoryView>() != null), game.Log);
        var view = game.View<MemoryView>();
        view.Grid = Game.List<VListController>(view, "Prefabs/Cell/MemoryIcon", new Vector2(864, 1000), TableCellDefaultPos.Bottom); // the prefab's grid of memories
        view.RefreshUI();
        Frames(game);

        // In the default order the rarest memory comes first, and MemoryCount reads "3/3" for the
        // three memories listed.
        Assert.Equal(new[] { "Summer night", "Autumn walk", "First snow" }, Memories(view));
        Assert.Equal("3/3", view.MemoryCount.text);

        view.SortConfirm((int)MemorySortType.Element, 0); // by element, rising
        // RefreshUI and the frames run after SortConfirm so the grid is rebuilt before the names
        // are read again; sorted by element, these three come in the reverse of the rarity order.
        view.RefreshUI();
        Frames(game);
        Assert.Equal(new[] { "First snow", "Autumn walk", "Summer night" }, Memories(view));
    }

    [Fact]
    public void MultiBossOpensWithTheFightsLeftToday()
    {
        using var game = LoggedIn();
        game.View<HomeView>().OnClickMultyBoss();
        Assert.True(game.RunUntil(() => game.View<MultyBossView>() != null), game.Log);
        Frames(game);
        // The view asks Boss/Info when it opens, and CountText shows "2/3" from that answer.
        Assert.True(game.Requested("Boss/Info"));
        Assert.Equal("2/3", game.View<MultyBossView>().CountText.text);
    }
}

// Multi-boss, past its entry: a boss is searched by its id and fought with a team (Boss/BeginFight, not a quest's begin),
// help is sent to the kinds the player picks, the fight record lists each fighter, the reward screen claims the rewards.
public class MultiBossTests
{
    /// <summary>
    /// The tables are replaced before LogIn so that boss 9001 (Dragon, 1000 hp) and its map event
    /// exist. multiple_boss ties map event 20010101 to enemy 9001, and battle 101 is the fight
    /// Boss/BeginFight leads to. Every test in this class starts on MultyBossView.
    /// </summary>
    private static Game LoggedIn()
    {
        var game = new Game("multiboss");
        game.Table("enemy", "[{\"enemy_id\":9001,\"enemy_info_id\":9001,\"level\":10,\"hp\":1000}]");
        game.Table("enemy_info", "[{\"enemy_info_id\":9001,\"enemy_name\":\"Dragon\",\"description\":\"A big dragon\",\"element\":2,\"resource_id\":1,\"scale\":1},"
            + "{\"enemy_info_id\":1001,\"enemy_name\":\"Aria\",\"element\":1,\"resource_id\":1,\"scale\":1}]");
        game.Table("trump", "[{\"trump_id\":1,\"trump_name\":\"Sun\",\"rarity\":1,\"element\":1,\"skill_id\":3001}]"); // the helper's
        game.Table("trump_bup", "[]"); // the shipped break steps are for the shipped cards
        game.Table("battle_anim", "[{\"anim_id\":1,\"attack_range\":200,\"src_path\":\"attack1\",\"spine_anim\":\"attack\"}]");
        game.Table("battle", "[{\"wave_id\":1,\"battle_id\":101,\"enemy_ids\":[1],\"bg\":\"bg1\",\"bgm\":\"\"}]"); // Boss/BeginFight's
        game.Table("multiple_boss", "[{\"map_event_id\":20010101,\"boss_damage\":200,\"boss_time\":3600,\"enemy_id\":9001}]");
        // The shipped map_event.json is read, and trailing whitespace and its closing bracket are
        // trimmed, so one more event can be appended after a comma and the array closed again.
        // This needs the file to hold at least one event.
        string events = System.IO.File.ReadAllText(System.IO.Path.Combine(game.DataPath, "Resources", "Config", "map_event.json")).TrimEnd().TrimEnd(']');
        game.Table("map_event", events + ",{\"event_id\":20010101,\"event_name\":\"Dragon nest\",\"map_id\":1001,\"explore_id\":100101,\"event_type\":1,\"battle_id\":10010101,\"enemy_level\":10,\"challenge_times\":-1}]");
        // The four message ids get readable words, so the tests can wait for tips by their text
        // through Game.Tip.
        game.Table("text", "[{\"ID\":10200087,\"description\":\"Enter a boss id\"},{\"ID\":10200117,\"description\":\"Pick whom to ask\"},"
            + "{\"ID\":10200085,\"description\":\"Help asked\"},{\"ID\":10200088,\"description\":\"No reports left\"}]");
        game.LogIn();
        game.View<HomeView>().OnClickMultyBoss();
        Assert.True(game.RunUntil(() => game.View<MultyBossView>() != null), game.Log);
        return game;
    }

    /// <summary>
    /// Does the same as ActivityTests.LastPost: the latest body for a route, read under the
    /// Requests lock.
    /// </summary>
    private static string LastPost(Game game, string route)
    {
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == route).Value;
    }

    // the boss the player fought, from the fights tab, looked at
    private static MultyBossInfoView Info(Game game)
    {
        var view = game.View<MultyBossView>();
        // The wait is for the fights tab's table to report one row, the boss B100, before a cell
        // is clicked.
        view.SetTabIndex(2);
        Assert.True(game.RunUntil(() => view.OnCellCountGet(view.Table) == 1), game.Log);
        // The clicked cell is a new object named Boss0 rather than one of the table's cells; the
        // click still opens MultyBossInfoView.
        view.OnCellClick(view.Table, new GameObject("Boss0").AddComponent<MultyBossHistoryCell>());
        Assert.True(game.RunUntil(() => game.View<MultyBossInfoView>() != null), game.Log);
        return game.View<MultyBossInfoView>();
    }

    [Fact]
    public void ABossFoundByItsIdIsFoughtWithATeam()
    {
        using var game = LoggedIn();
        game.View<MultyBossView>().OnSearchClick();
        Assert.True(game.RunUntil(() => game.View<MultyBossSearchView>() != null), game.Log);
        var search = game.View<MultyBossSearchView>();
        search.OnOkClick(); // no id typed: the code's message, nothing asked
        Assert.True(game.RunUntil(() => Game.Tip("Enter a boss id")), game.Log);
        Assert.False(game.Requested("Boss/Search"));

        // The typed id B100 is posted as boss_oid. The enter view then shows the boss's name and
        // 600 of its 1000 hp.
        search.Input.text = "B100";
        search.OnOkClick();
        Assert.True(game.RunUntil(() => game.View<MultyBossEnterView>() != null), game.Log);
        var enter = game.View<MultyBossEnterView>();
        Assert.Contains("boss_oid=B100", LastPost(game, "Boss/Search"));
        Assert.Equal("Dragon", enter.NameText.text);
        Assert.Equal("600/1000", enter.HpText.text);

        enter.OnBattleClick();
        Assert.True(game.RunUntil(() => game.View<TeamChooseView>() != null), game.Log);
        game.View<TeamChooseView>().OnClickConfirm();
        Assert.True(game.RunUntil(() => game.View<QuestHelperView>() != null), game.Log);
        var helpers = game.View<QuestHelperView>();
        // A new QuestHelperItem named Helper0 is clicked as the helper. That choice posts
        // Boss/BeginFight with the boss id, never Quest/QuestBegin, and sets the battle event to
        // the multiple_boss map event 20010101.
        var first = new GameObject("Helper0").AddComponent<QuestHelperItem>();
        helpers.OnCellClick(helpers.Grid, first);
        Assert.True(game.RunUntil(() => game.Requested("Boss/BeginFight")), game.Log);
        Assert.Contains("boss_oid=B100", LastPost(game, "Boss/BeginFight"));
        Assert.False(game.Requested("Quest/QuestBegin"));
        Assert.Equal(20010101, QuestRequest.BattleEventId);

        // the answer's fight against the boss (600 hp left) runs in the battle scene, which leads back to the boss
        Assert.True(game.RunUntil(() => BattleScene.Instance != null && BattleECS.ECS != null && BattleECS.ECS.Screen != null, 600), game.Log);
        // The switch state records that the battle came from multi-boss. The single enemy starts
        // with the 600 hp the answer gave, not the table's 1000.
        Assert.Equal(SceneSwitchState.MultyBossToBattle, NavigateController.SwitchState);
        var boss = BattleECS.ECS.EntityManager.GetEnemys().Values.Single();
        Assert.Equal(600, BattleECS.ECS.GetHp(boss));
    }

    // the three kinds to ask as the send prefab holds them: a toggle whose graphic holds its two marks, a sent stamp
    private static void DressSend()
    {
        // Builds three toggles, each with an image graphic holding Mark and Frame children, plus
        // three sent stamps. All of them are parented to the loaded prefab, so the send view
        // opened afterwards has them.
        var prefab = Resources.Load<GameObject>("Prefabs/View/MultyBossSendView").GetComponent<MultyBossSendView>();
        prefab.SelectImgs = new UnityEngine.UI.Toggle[3];
        prefab.Sended = new UIImage[3];
        for (int i = 0; i < 3; i++)
        {
            var toggle = new GameObject("Kind" + i).AddComponent<UnityEngine.UI.Toggle>();
            toggle.transform.SetParent(prefab.transform, false);
            var graphic = new GameObject("Bg").AddComponent<UIImage>();
            graphic.transform.SetParent(toggle.transform, false);
            new GameObject("Mark").transform.SetParent(graphic.transform, false);
            new GameObject("Frame").transform.SetParent(graphic.transform, false);
            toggle.targetGraphic = graphic;
            prefab.SelectImgs[i] = toggle;
            prefab.Sended[i] = new GameObject("Sent" + i).AddComponent<UIImage>();
            prefab.Sended[i].transform.SetParent(prefab.transform, false);
        }
    }

    [Fact]
    public void HelpIsAskedOfTheKindsPickedAndOfNoneGetsTheCodesMessage()
    {
        using var game = LoggedIn();
        DressSend();
        Info(game).OnSendClick();
        Assert.True(game.RunUntil(() => game.View<MultyBossSendView>() != null), game.Log);
        var send = game.View<MultyBossSendView>();
        Assert.Equal("B100", send.Id.text);
        Assert.True(send.Sended[0].gameObject.activeSelf); // friends were asked already
        Assert.False(send.Sended[1].gameObject.activeSelf);
        Assert.True(send.SelectImgs[0].isOn);

        // With no kind on, OK gives the pick tip and posts nothing. With toggles 0 and 2 on, each
        // index plus one is sent: type=[1,3]. The first fight's inviteType then records the same
        // values.
        send.SelectImgs[0].isOn = false;
        send.OnOkClick();
        Assert.True(game.RunUntil(() => Game.Tip("Pick whom to ask")), game.Log);
        Assert.False(game.Requested("Boss/Invite"));

        send.SelectImgs[0].isOn = true;
        send.SelectImgs[2].isOn = true;
        send.OnOkClick();
        Assert.True(game.RunUntil(() => Game.Tip("Help asked")), game.Log);
        // The post is unescaped first, so the check matches whether or not the brackets and comma
        // were percent-encoded.
        Assert.Contains("type=[1,3]", System.Uri.UnescapeDataString(LastPost(game, "Boss/Invite")));
        Assert.Equal(new[] { 1, 3 }, MultyBossFightList.List[0].inviteType);
    }

    [Fact]
    public void TheFightRecordListsEachFighterAndOnlyAnothersFightIsReportedWhileReportsAreLeft()
    {
        using var game = LoggedIn();
        Info(game).OnHistoryClick();
        Assert.True(game.RunUntil(() => game.View<MultyBossHistoryView>() != null), game.Log);
        var view = game.View<MultyBossHistoryView>();
        Assert.Contains("boss_oid=B100", LastPost(game, "Boss/FightRecord"));
        // The loaded history cell prefab's Damage gets the format "{0}" and a UIText before
        // Game.List builds cells from it, so each cell's damage reads as the bare number.
        var damage = Resources.Load<GameObject>("Prefabs/Cell/MultyBossHistoryCell").GetComponent<MultyBossHistoryCell>().Damage;
        damage.format = "{0}"; // a text as the prefab's
        damage.gameObject.AddComponent<UIText>();
        // The history list is built here for the view, and the five frames let the fight record
        // answer fill it.
        var list = Game.List<VListController>(view, "Prefabs/Cell/MultyBossHistoryCell", new Vector2(660, 600));
        game.RunUntil(() => false, 5);
        var cells = list.GetUsedCells().Cast<MultyBossHistoryCell>().OrderBy(c => c.Index).ToList();
        // There are two fighters, dealing 120 and 180. The first is the player's own fight, which
        // can be shared but not reported.
        Assert.Equal(new[] { "120", "180" }, cells.Select(c => c.Damage.GetComponent<UnityEngine.UI.Text>().text));
        Assert.False(cells[0].ReportBtn.gameObject.activeSelf); // the player's own fight
        Assert.True(cells[0].ShareBtn.gameObject.activeSelf);
        Assert.True(cells[1].ReportBtn.gameObject.activeSelf);

        cells[1].OnReportClick(); // Boss/Info: no reports left today
        Assert.True(game.RunUntil(() => Game.Tip("No reports left")), game.Log);
        Assert.False(game.Requested("Boss/Report"));
        // Setting reportTimes to 1 lets the second click go through. It posts fUid=2 for the other
        // fighter, opens an AlertView, brings reportTimes down to 0 and disables that cell's
        // report button.
        MultyBossUser.User.reportTimes = 1;
        cells[1].OnReportClick();
        Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
        Assert.Contains("fUid=2", LastPost(game, "Boss/Report"));
        Assert.Equal(0, MultyBossUser.User.reportTimes);
        Assert.False(cells[1].ReportBtn.enabled);
    }

    [Fact]
    public void TheRewardScreenTellsTheBossLivesListsFirstAndKillRewardsAndClaimsThem()
    {
        using var game = LoggedIn();
        // Tips gets a UIText and five formats on the prefab before the reward view opens. With the
        // boss still alive, the third format is used: "alive, dealt {0}", with 300 for {0}.
        var tips = Resources.Load<GameObject>("Prefabs/View/MultyBossRewardView").GetComponent<MultyBossRewardView>().Tips;
        tips.gameObject.AddComponent<UIText>(); // its text and formats, as the prefab's
        tips.formats = new[] { "killed {0}/{1}", "killed, too little {0}/{1}", "alive, dealt {0}", "last {0}/{1}", "last, too little {0}/{1}" };
        Info(game).OnRewardClick();
        Assert.True(game.RunUntil(() => game.View<MultyBossRewardView>() != null), game.Log);
        var view = game.View<MultyBossRewardView>();
        game.RunUntil(() => false, 3);
        Assert.Equal("alive, dealt 300", view.Tips.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Friend", view.SourceName.text);
        Assert.Equal(2, view.OnCellCountGet(null)); // the first-fight exp, then the gold
        var model = MultyBossFightList.List[0];
        Assert.Equal(CRUnit.Type.exp, model.firstReward[0].type);
        Assert.Equal(500, model.overReward[0].num);

        // Claiming posts Boss/Reward for B100, closes the view and sets the fight model's reward
        // to 0.
        view.OnRewardClick();
        Assert.True(game.RunUntil(() => game.View<MultyBossRewardView>() == null), game.Log);
        Assert.Contains("boss_oid=B100", LastPost(game, "Boss/Reward"));
        Assert.Equal(0, model.reward);
    }
}

// The boss activity: User/IntoGame's operate_act holds the boss activity on now (OperateActivityData asks BossAct/ActInfo for
// its boss and rank rewards); the home banner opens BossActivityEntryView, whose fight goes through the team choice to
// BossAct/BeginFight; back from the fight MainScene opens the entry again; the explainer steps through the act's rules.
public class BossActivityTests
{
    /// <summary>
    /// Replaces the tables before LogIn: boss 9001 and a banner for event 9. The rule table lists
    /// id 2 before id 1 and adds a rule of another event type. The explainer test expects the rules
    /// in id order and only those of type 2.
    /// </summary>
    private static Game LoggedIn()
    {
        var game = new Game("bossact");
        game.Table("enemy", "[{\"enemy_id\":9001,\"enemy_info_id\":9001,\"level\":10,\"hp\":1000}]");
        game.Table("enemy_info", "[{\"enemy_info_id\":9001,\"enemy_name\":\"Dragon\",\"element\":2,\"resource_id\":1001},{\"enemy_info_id\":3101,\"enemy_name\":\"Guide\",\"resource_id\":1001}]");
        game.Table("trump", "[{\"trump_id\":1,\"trump_name\":\"Sun\",\"rarity\":1,\"element\":1,\"skill_id\":3001}]"); // the helper's
        game.Table("trump_bup", "[]"); // the shipped break steps are for the shipped cards
        game.Table("activity_banner", "[{\"id\":1,\"event_name\":\"Raid\",\"enable\":1,\"sort\":1,\"resources\":0,\"Jump\":[],\"event_id\":9,"
            + "\"start_time\":0,\"end_time\":2000000000,\"Condition\":[]}]");
        game.Table("rule", "[{\"id\":2,\"event_type\":2,\"rule_description\":\"Hit it hard.\",\"pic\":\"\"},{\"id\":1,\"event_type\":2,\"rule_description\":\"A boss comes.\",\"pic\":\"\"},"
            + "{\"id\":3,\"event_type\":1,\"rule_description\":\"Other.\",\"pic\":\"\"}]");
        game.Table("text", "[{\"ID\":10200095,\"description\":\"The event is over\"}]");
        game.LogIn();
        return game;
    }

    /// <summary>
    /// The banner is clicked only once BossActivityModel.currModel is set. A new PageViewCell named
    /// Banner0 is passed as the clicked banner.
    /// </summary>
    private static BossActivityEntryView OpenFromBanner(Game game)
    {
        Assert.True(game.RunUntil(() => BossActivityModel.currModel != null), game.Log);
        var cell = new GameObject("Banner0").AddComponent<PageViewCell>();
        game.View<HomeView>().OperateActivityUI.OnClickActivity(cell);
        Assert.True(game.RunUntil(() => game.View<BossActivityEntryView>() != null), game.Log);
        return game.View<BossActivityEntryView>();
    }

    [Fact]
    public void TheBannerOpensTheBossActivityAndItsFightBeginsWithATeam()
    {
        using var game = LoggedIn();
        var entry = OpenFromBanner(game);
        Assert.Equal("Dragon raid", entry.ActName.text);
        Assert.Equal("Dragon", entry.BossName.text);
        Assert.Equal("600/1000", entry.Hp.text);

        // The fight goes through team choice and a helper as in multi-boss, but it posts
        // BossAct/BeginFight with act_id=9, the banner's event_id. BattleHelper.CurrentBoss
        // becomes boss 9001.
        entry.OnBattleClick();
        Assert.True(game.RunUntil(() => game.View<TeamChooseView>() != null), game.Log);
        game.View<TeamChooseView>().OnClickConfirm();
        Assert.True(game.RunUntil(() => game.View<QuestHelperView>() != null), game.Log);
        var helpers = game.View<QuestHelperView>();
        helpers.OnCellClick(helpers.Grid, new GameObject("Helper0").AddComponent<QuestHelperItem>());
        Assert.True(game.RunUntil(() => game.Requested("BossAct/BeginFight")), game.Log);
        lock (game.Server.Requests) Assert.Contains("act_id=9", game.Server.Requests.Last(r => r.Key == "BossAct/BeginFight").Value);
        Assert.Equal(9001, BattleHelper.CurrentBoss.bossId);
    }

    [Fact]
    public void BackFromItsFightTheMainSceneOpensTheBossActivityAgain()
    {
        using var game = LoggedIn();
        OpenFromBanner(game).OnCloseClick();
        game.RunUntil(() => game.View<BossActivityEntryView>() == null);
        // Setting SwitchState and switching to MainScene plays a return from a boss activity fight
        // without running one. The wait allows up to 600 for the scene load. The state reads
        // Normal again once the entry has reopened.
        NavigateController.SwitchState = SceneSwitchState.BossActivityToBattle;
        NavigateController.SwitchScene<MainScene>();
        Assert.True(game.RunUntil(() => game.View<BossActivityEntryView>() != null && game.View<HomeView>() != null, 600), game.Log);
        Assert.Equal("Dragon raid", game.View<BossActivityEntryView>().ActName.text);
        Assert.Equal(SceneSwitchState.Normal, NavigateController.SwitchState);
    }

    [Fact]
    public void TheExplainerStepsThroughTheActsRulesAndAnEndedActivityIsNotFought()
    {
        using var game = LoggedIn();
        var entry = OpenFromBanner(game);
        entry.OnExplainClick();
        Assert.True(game.RunUntil(() => game.View<BossActivityExplainView>() != null), game.Log);
        var explain = game.View<BossActivityExplainView>();
        // shown joins the text of every UIText under the dialog's ChRect, inactive ones included
        // because of the true argument, so it reads the whole rule however it is split.
        System.Func<string> shown = () => string.Concat(explain.dialog.ChRect.GetComponentsInChildren<UIText>(true).Select(t => t.text));
        // The type-2 rules come in id order, "A boss comes." (id 1) and then "Hit it hard." (id
        // 2). The second Next closes the explainer.
        Assert.True(game.RunUntil(() => shown() == "A boss comes."), shown() + game.Log);
        explain.Next();
        Assert.True(game.RunUntil(() => shown() == "Hit it hard."), shown());
        explain.Next();
        Assert.True(game.RunUntil(() => game.View<BossActivityExplainView>() == null), game.Log);

        ModelMgr.GetInstance().GetModel<OperateActivityData>().currAct.end_time = 1; // over since
        // With the current act's end_time set to 1, the battle click gives the event-over tip and
        // opens no team choice.
        entry.OnBattleClick();
        Assert.True(game.RunUntil(() => Game.Tip("The event is over")), game.Log);
        Assert.Null(game.View<TeamChooseView>());
    }

    [Fact]
    public void RankRewardsAreListedByRankWithTheRanksBetweenAsARange()
    {
        using var game = LoggedIn();
        // rankText gets a UIText and two formats on the prefab, one for a single rank and one for
        // a range, before any cell is made from it.
        var prefab = Resources.Load<GameObject>("Prefabs/Cell/RankRewardCell").GetComponent<RankRewardCell>();
        prefab.rankText.gameObject.AddComponent<UIText>(); // its text and formats, as the prefab's
        prefab.rankText.formats = new[] { "No.{0}", "No.{0}-{1}" };
        OpenFromBanner(game).OnRankRewardClick();
        Assert.True(game.RunUntil(() => game.View<RankRewardView>() != null), game.Log);
        var view = game.View<RankRewardView>();
        view.Table = Game.List<VListController>(view, "Prefabs/Cell/RankRewardCell", new Vector2(640, 1000));
        view.RefreshUI();
        game.RunUntil(() => false, 5);

        // Ranks 1 and 2 each get a cell, and ranks 3 to 10 share one cell with the range format.
        // The first cell holds all six ResourceIcons and shows its more button.
        var cells = view.Table.GetUsedCells().Cast<RankRewardCell>().OrderBy(c => c.Index).ToList();
        Assert.Equal(new[] { "No.1", "No.2", "No.3-10" }, cells.Select(c => c.rankText.GetComponent<UIText>().text));
        Assert.True(cells[0].moreRewardBtn.gameObject.activeSelf); // six rewards: more than a row
        Assert.False(cells[1].moreRewardBtn.gameObject.activeSelf);
        Assert.Equal(6, cells[0].rewardNode.GetComponentsInChildren<ResourceIcon>().Length);
    }
}

