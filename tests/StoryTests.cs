/*
 * Tests that drive the game frame by frame through the Game harness against story scripts, guide
 * tables and a battle. The story tests either play a shipped story or write a script file under
 * the data folder's Resources/Scenario, then open it with YLAVGView.SwitchToAVG. They wait with
 * RunUntil until the parser waits for a touch, compare the dialog's shown characters, and call
 * OnAvgTouched to go on, reading History and the backlog afterwards. The guide tests load guide
 * and talk tables, log in and follow the mask's target. The animation test follows one unit's
 * Anim.MoveTo from its start until the component is gone.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The AVG story: YLAVGView.SwitchToAVG switches to AVGScene, whose YLAVGView plays the story file of
// Resources/Scenario line by line in its Dialog, a touch shows the next, the backlog keeps what was read.
public class StoryTests
{
    /// <summary>
    /// Joins the text of every active UIText under the dialog's ChRect in child order, so the
    /// result is the part of the line typed so far; the typing test relies on this when it waits
    /// for a length of 2.
    /// </summary>
    private static string Shown(AVG.Dialog dialog)
    {
        return string.Concat(dialog.ChRect.GetComponentsInChildren<UIText>().Select(t => t.text));
    }

    // the page is read out and waits for a touch ([p])
    private static bool PageRead()
    {
        // Takes the wait state from AVG.Config.Parser rather than from a view, and each story test
        // checks it after a RunUntil to know that a page has finished typing.
        return AVG.Config.Parser.WaitType == AVG.WaitStopType.WaitClearPage;
    }

    private static void StartGame(Game game)
    {
        // Starts at StartupScene, waits until its StartupView exists and only then loads the
        // config tables from JSON; the stories are played from there without logging in.
        game.Start("StartupScene");
        Assert.True(game.RunUntil(() => game.View<StartupView>() != null));
        ConfigLoader.LoadFromJson(false);
    }

    /// <summary>
    /// story_test is not written by the test, so it comes from the game data: two pages spoken by
    /// one role and a third that is narrated.
    /// </summary>
    [Fact]
    public void AStoryPlaysLineByLineAndIsReadBack()
    {
        using (var game = new Game())
        {
            StartGame(game);

            Assert.True(YLAVGView.SwitchToAVG("story_test"));

            // The view is looked up inside the condition because it only appears some frames after
            // the switch; waiting for the view alone could catch the first line still typing.
            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead()));
            var view = game.View<YLAVGView>();
            Assert.Equal("早上好，指挥官。", Shown(view.Dialog));
            // A spoken page fills NameLabel and shows NameFrame; the narrated third page hides the
            // frame again.
            Assert.Equal("Lina", view.Dialog.NameLabel.text);
            Assert.True(view.Dialog.NameFrame.activeSelf);
            // The speaker's stage object is found by the role name and carries a Live2DRole, so
            // the story's role command put a Live2D role on the stage.
            Assert.NotNull(AVG.AVGObjectManager.I.GetItem("Lina").GetComponent<AVG.Live2DRole>());

            // A touch after a read page starts the next one, and RunUntil(PageRead) waits until
            // that page has finished typing.
            view.Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(PageRead));
            Assert.Equal("今天也要加油哦。", Shown(view.Dialog));
            view.Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(PageRead));
            Assert.Equal("风从港口吹来。", Shown(view.Dialog));
            Assert.False(view.Dialog.NameFrame.activeSelf);

            // History keeps spoken pages as the speaker's name, a full-width colon and the text,
            // and narrated pages as bare text, in reading order.
            Assert.Equal(new[] { "Lina：早上好，指挥官。", "Lina：今天也要加油哦。", "风从港口吹来。" },
                Enumerable.Range(0, AVG.History.Count).Select(i => AVG.History.GetUnit(i).text));
            // A spoken entry carries the speaker's head image path and the narrated entry carries
            // none, which decides whether the backlog shows a head.
            Assert.Equal("Icon/Head/head_lina", AVG.History.GetUnit(0).icon);
            Assert.Null(AVG.History.GetUnit(2).icon);

            // The backlog's cell count equals History.Count, 3 here; the list argument is given as
            // null because these handlers are called by hand.
            Assert.Equal(3, view.Backlog.OnCellCountGet(null));
            // A real BacklogCell is built from its prefab and filled for index 0 and then index 2,
            // as the list would fill those rows.
            var cell = Object.Instantiate(Resources.Load<GameObject>("Prefabs/View/BacklogCell")).GetComponent<BacklogCell>();
            cell.Index = 0;
            view.Backlog.OnCellUpdate(null, cell);
            // The spoken entry fills Txt with the full history text and shows the head, while the
            // narrated entry at index 2 fills Txt2 and hides the head.
            Assert.Equal("Lina：早上好，指挥官。", cell.Txt.text);
            Assert.True(cell.Head.gameObject.activeSelf);
            cell.Index = 2;
            view.Backlog.OnCellUpdate(null, cell);
            Assert.Equal("风从港口吹来。", cell.Txt2.text);
            Assert.False(cell.Head.gameObject.activeSelf);

            // The touch on the last page ends the story: navigation returns to MainScene within
            // 300 frames and AVGObjectManager no longer holds the role.
            view.Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(() => ViewController.Navigation is MainScene, 300));
            Assert.Null(AVG.AVGObjectManager.I.GetItem("Lina"));
        }
    }

    private static void Story(Game game, string name, string text)
    {
        // Writes the script to <DataPath>/Resources/Scenario/<name>.txt, creating the folder first
        // and overwriting any file of that name, so SwitchToAVG(name) finds it as Scenario/<name>.
        string dir = System.IO.Path.Combine(game.DataPath, "Resources", "Scenario");
        System.IO.Directory.CreateDirectory(dir);
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, name + ".txt"), text);
    }

    /// <summary>
    /// The script's path: the name command sets a quoted speaker holding a space, jump skips the
    /// line before *later, and call goes to *aside so its narrated line is read first. After the
    /// touch, return goes back to the line after the call, where [s] stops.
    /// </summary>
    [Fact]
    public void JumpsSkipToTheirLabelAndQuotedValuesKeepTheirSpaces()
    {
        using (var game = new Game())
        {
            StartGame(game);
            Story(game, "story_jump", "[name text=\"Old Man\"]\n[jump target=*later]\n跳过这句。[p]\n*later|后来\n[call target=*aside]\n回来了。[p]\n[s]\n*aside\n旁白。[p]\n[return]\n");

            Assert.True(YLAVGView.SwitchToAVG("story_jump"));
            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead()));
            var view = game.View<YLAVGView>();
            Assert.Equal("旁白。", Shown(view.Dialog));
            Assert.Equal("Old Man", view.Dialog.NameLabel.text);

            view.Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(PageRead));
            Assert.Equal("回来了。", Shown(view.Dialog));
            // The skipped line never reaches History, and the name set once at the top stays on
            // both entries.
            Assert.Equal(new[] { "Old Man：旁白。", "Old Man：回来了。" },
                Enumerable.Range(0, AVG.History.Count).Select(i => AVG.History.GetUnit(i).text));
        }
    }

    /// <summary>
    /// The single long line is still typing once two characters show; the touch completes it, so
    /// two frames later the page is read and the whole line is shown.
    /// </summary>
    [Fact]
    public void ATouchWhileTypingShowsTheWholeLineAtOnce()
    {
        using (var game = new Game())
        {
            StartGame(game);
            Story(game, "story_long", "这是一句很长很长的台词。[p]\n");

            Assert.True(YLAVGView.SwitchToAVG("story_long"));
            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && Shown(game.View<YLAVGView>().Dialog).Length == 2));
            var view = game.View<YLAVGView>();

            view.Dialog.OnAvgTouched();
            game.RunUntil(() => false, 2);

            Assert.True(PageRead());
            Assert.Equal("这是一句很长很长的台词。", Shown(view.Dialog));
        }
    }

    /// <summary>
    /// SwitchToAVG also takes a list of names. With only null and empty names it returns false;
    /// with an unknown name first it logs the failed open, passes over it and plays story_short,
    /// whose CurrentStorage is Scenario/story_short.
    /// </summary>
    [Fact]
    public void AMissingStoryIsPassedOverAndTheLastOneReturnsToTheMainScene()
    {
        using (var game = new Game())
        {
            StartGame(game);
            // The role command names a role that does not exist; the story still plays, and only a
            // log line is left.
            Story(game, "story_short", "[role name=Nobody]\n短句。[p]\n");

            Assert.False(YLAVGView.SwitchToAVG(new string[] { null, "" }));
            Assert.True(YLAVGView.SwitchToAVG(new[] { "no_such_story", "story_short" }));
            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead()));
            Assert.Equal("Scenario/story_short", game.View<YLAVGView>().CurrentStorage);
            Assert.Equal("短句。", Shown(game.View<YLAVGView>().Dialog));
            Assert.Contains(Debug.lines, l => l.Contains("Open Scenario/no_such_story faild."));
            Assert.Contains(Debug.lines, l => l.Contains("AVG: no role Nobody"));

            // One touch ends the last story of the list, and navigation returns to MainScene.
            game.View<YLAVGView>().Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(() => ViewController.Navigation is MainScene, 300));
        }
    }

    // the story lists' prefabs: a list of story cells (the placeholder's lays out nothing), cells without the role head
    private static void DressList<T>() where T : ViewController
    {
        // T is only constrained to ViewController, so dynamic is used to reach its Table; the
        // change is made on the loaded prefab asset, so a view opened later is built with it.
        dynamic view = Resources.Load<GameObject>("Prefabs/View/" + typeof(T).Name).GetComponent<T>();
        // A Table that is already a VListController is kept; otherwise Game.List puts in a
        // vertical list of MainStoryIcon cells in a 530 by 600 area.
        if (!(view.Table is VListController)) view.Table = Game.List<VListController>(view, "Prefabs/Cell/MainStoryIcon", new Vector2(530, 600));
        Resources.Load<GameObject>("Prefabs/Cell/MainStoryIcon").GetComponent<MainStoryIcon>().RoleGo = null;
    }

    // the two story cells of the open list T once the condition holds
    private static MainStoryIcon[] Cells<T>(Game game, System.Func<bool> condition = null) where T : ViewController
    {
        // The delegate reads the open view's Table again on every call, because the view of type T
        // can be a new one when the list shows again after a story.
        System.Func<TableViewController> list = () => ((dynamic)game.View<T>())?.Table;
        // Waits until exactly two cells are in use, the two rows each test writes, with game.Log
        // as the failure message; ordering by Index makes [0] the first row.
        Assert.True(game.RunUntil(() => list() != null && (condition == null || condition()) && list().GetUsedCells().Count == 2), game.Log);
        return list().GetUsedCells().OrderBy(c => c.Index).Cast<MainStoryIcon>().ToArray();
    }

    private static void ReadStory(Game game)
    {
        Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead()), game.Log);
        // One touch ends the story, because the stories these tests read are one page each.
        game.View<YLAVGView>().Dialog.OnAvgTouched();
    }

    [Fact]
    public void AMainStoryPickedFromTheListPlaysAndTheListShowsAgainWithTheNextOpen()
    {
        using (var game = new Game())
        {
            // Two main story rows with the same type and son type, at index 1 and 2, both playing
            // story_short; the text row is the tip for a story whose previous story is unread.
            game.Table("story_town", "[{\"id\":1,\"type\":2,\"type_son\":1,\"index\":1,\"file_name\":\"story_short\",\"name\":\"第一话\",\"Condition\":[],\"Reward\":[]},"
                + "{\"id\":2,\"type\":2,\"type_son\":1,\"index\":2,\"file_name\":\"story_short\",\"name\":\"第二话\",\"Condition\":[],\"Reward\":[]}]");
            game.Table("text", "[{\"ID\":10900002,\"description\":\"Read the one before\"}]");
            Story(game, "story_short", "短句。[p]\n");
            ConfigModel<StoryTownConfig>.Reset();
            DressList<RolesStoryView>();
            game.LogIn();
            game.View<HomeView>().OnClickRoleStory();
            var cells = Cells<RolesStoryView>(game);
            Assert.Equal("第二话", cells[1].StoryName.text);
            // The second story starts locked, so clicking it only shows the tip.
            Assert.True(cells[1].LockGo.activeSelf);
            cells[1].OnCellClick();
            Assert.True(game.RunUntil(() => Game.Tip("Read the one before")), game.Log);

            cells[0].OnCellClick();
            ReadStory(game);

            // The list is read again only after the model marks the story Done, so these are the
            // redrawn cells; the read was sent as Story/TownStoryMark, the second story is
            // unlocked, and the scene switch state is back to Normal.
            cells = Cells<RolesStoryView>(game, () => StoryModel.MainStorys[1].State == StoryState.Done);
            Assert.True(game.Requested("Story/TownStoryMark"));
            Assert.False(cells[1].LockGo.activeSelf);
            Assert.Equal(SceneSwitchState.Normal, NavigateController.SwitchState);
        }
    }

    // Aria's two steps (tests/data/roles: she holds her first, Story/StoryList; reading it opens the second, Story/StoryLineDone)
    [Fact]
    public void ARolesStoryPickedFromHerListPlaysAndHerListShowsAgain()
    {
        using (var game = new Game("roles"))
        {
            // Each row string is split into at most four parts, so the second row's JSON condition
            // keeps its commas whole as r[3]. For example, "8001,1,Meeting," gives an empty r[3]
            // and Condition [], while row 8002 gets the UserLv condition with values [5].
            game.Table("story", "[" + string.Join(",", new[] { "8001,1,Meeting,", "8002,2,Promise,{\"type\":\"UserLv\",\"values\":[5]}" }.Select(r => r.Split(',', 4))
                .Select(r => "{\"id\":" + r[0] + ",\"type\":1,\"step\":" + r[1] + ",\"role_id\":1001,\"file_name\":\"story_short\",\"name\":\"" + r[2]
                + "\",\"yinyang\":[],\"yinyang_range\":[],\"Condition\":[" + r[3] + "],\"Cost\":[],\"Favor\":[],\"Reward\":[],\"resource_id\":1}")) + "]");
            game.Table("text", "[{\"ID\":65,\"description\":\"Finish her story first\"}]");
            Story(game, "story_short", "短句。[p]\n");
            // The role story list and the role info prefab are dressed before login, so the views
            // opened from the home screen are built from them.
            DressList<StoryView>();
            RolesTests.RoleInfoPrefab();
            game.LogIn();
            game.View<HomeView>().OnClickRoleList();
            Assert.True(game.RunUntil(() => game.View<RoleListView>() != null), game.Log);
            // The role's cell is picked by its Level text, which holds the role's name.
            RolesTests.Cells<RoleIcon>(game, game.View<RoleListView>().GridListView).First(c => c.Level.text == "Aria").OnCellClick();
            Assert.True(game.RunUntil(() => game.View<RoleInfoView>() != null), game.Log);
            game.View<RoleInfoView>().OnJuQingClick();
            var cells = Cells<StoryView>(game);
            Assert.Equal("Promise", cells[1].StoryName.text);
            cells[1].OnCellClick(); // not open, beyond her current one, and her line is not finished: no cost asked
            Assert.True(game.RunUntil(() => Game.Tip("Finish her story first")), game.Log);

            // The first step is open, so it plays. Afterwards the wait holds until 8002 is open
            // and 8001 is Done, and the last StoryLineDone request carries story_id=8001.
            cells[0].OnCellClick();
            ReadStory(game);

            Cells<StoryView>(game, () => StoryModel.Get(8002).isOpen && StoryModel.Get(8001).State == StoryState.Done);
            // Requests is read under a lock on itself, as LastPost does.
            lock (game.Server.Requests) Assert.Contains("story_id=8001", game.Server.Requests.Last(r => r.Key == "Story/StoryLineDone").Value);
        }
    }

    // A bare flag before another key: [role hide name=Lina] takes Lina off the stage.
    [Fact]
    public void AFlagBeforeAnotherKeyKeepsThatKeyWhole()
    {
        // With the hide flag written before name=, the name is still read whole, so the second
        // command takes off the role the first one put up, and GetItem returns null.
        using (var game = new Game())
        {
            StartGame(game);
            Story(game, "story_flag", "[role name=Lina]\n[role hide name=Lina]\n短句。[p]\n");

            Assert.True(YLAVGView.SwitchToAVG("story_flag"));
            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead()));
            Assert.Null(AVG.AVGObjectManager.I.GetItem("Lina"));
        }
    }
}

// The guide: User/IntoGame's guide_force holds the step a player's guide stopped at; after the login the step (GuideConfig)
// shows in GuideView over its scene: its mask uncovers the object the step's label names and its talk (GuideTalkConfig)
// tells what to do; the touch goes on to that object, guide/Trigger saves the step and the next step (pre_id) shows,
// the stage's last one finishes the guide.
public class GuideTests
{
    // the guide screen as its prefab holds it: the mask's five panes around the hole, the talk's two sides
    private static void DressGuide()
    {
        // The GuideView prefab asset is dressed before login, so the GuideView opened by the guide
        // is built from it; each pane is parented without keeping its world position, and index 0
        // of each talk array is the left side.
        var prefab = Resources.Load<GameObject>("Prefabs/View/GuideView").GetComponent<GuideView>();
        prefab.Mask.Masks = Enumerable.Range(0, 5).Select(i => (RectTransform)new GameObject("Mask" + i, typeof(RectTransform)).transform).ToArray();
        foreach (var pane in prefab.Mask.Masks) pane.SetParent(prefab.Mask.transform, false);
        prefab.Tips.Root = new[] { new GameObject("Left"), new GameObject("Right") };
        prefab.Tips.Head = new[] { new GameObject("HeadL").AddComponent<UIImage>(), new GameObject("HeadR").AddComponent<UIImage>() };
        prefab.Tips.Str = new Text[] { new GameObject("TextL").AddComponent<UIText>(), new GameObject("TextR").AddComponent<UIText>() };
    }

    /// <summary>
    /// Step 100001 (label MoreInfo, talk 1 on side 0) leads to 100002 (pre_id 100001, label Tasks,
    /// talk 2 on side 1), and 100002 has finish and stage_finish set; after login the guide opens
    /// at the first step.
    /// </summary>
    [Fact]
    public void ANewPlayersGuideShowsEachStepAndSavesItWhenFollowed()
    {
        using (var game = new Game("guide"))
        {
            game.Table("guide", "[{\"guide_id\":100001,\"pre_id\":0,\"stage\":1,\"guide_type\":0,\"scene_name\":\"MainScene\",\"view_name\":\"\",\"story\":\"1\",\"label\":\"MoreInfo\",\"finish\":0,\"stage_finish\":0},"
                + "{\"guide_id\":100002,\"pre_id\":100001,\"stage\":1,\"guide_type\":0,\"scene_name\":\"MainScene\",\"view_name\":\"\",\"story\":\"2\",\"label\":\"Tasks\",\"finish\":1,\"stage_finish\":1}]");
            game.Table("guide_talk", "[{\"talk_id\":1,\"pre_talk_id\":0,\"role_id\":1001,\"left_right\":0,\"dialogue\":\"Open the menu here.\"},"
                + "{\"talk_id\":2,\"pre_talk_id\":1,\"role_id\":1001,\"left_right\":1,\"dialogue\":\"Your tasks are here.\"}]");
            DressGuide();
            game.LogIn();
            Assert.True(game.RunUntil(() => game.View<GuideView>() != null), game.Log);
            var guide = game.View<GuideView>();
            var home = game.View<HomeView>();
            // The mask's Target is the HomeView field the label names, and left_right 0 puts the
            // talk into Str[0] and shows Root[0].
            Assert.Same(home.MoreInfo.transform, guide.Mask.Target);
            Assert.Equal("Open the menu here.", guide.Tips.Str[0].text);
            Assert.True(guide.Tips.Root[0].activeSelf);
            // Nothing is saved until the step is followed.
            Assert.False(game.Requested("guide/Trigger"));

            Assert.Equal(0, home.MoreInfoTrans.localPosition.x);
            // The listeners are added by hand so that the touch passed on by the mask reaches
            // OnClickMoreInfo and then OnClickTasks.
            home.MoreInfo.onClick.AddListener(home.OnClickMoreInfo); // as the home prefab wires its buttons
            home.Tasks.onClick.AddListener(home.OnClickTasks);
            guide.Mask.OnRectClick(); // the touch on the uncovered menu button
            // Following step 100001 sends guide/Trigger with id=100001 and stores it as
            // StageGuideId; the next GuideView then targets the Tasks button, with talk 2 on side
            // 1.
            Assert.True(game.RunUntil(() => game.View<GuideView>() != null && game.View<GuideView>().Mask.Target == home.Tasks.transform), game.Log);
            Assert.Contains("id=100001", LastPost(game, "guide/Trigger"));
            Assert.Equal(100001, UserModel<GuideModel, GuideConfig>.User.StageGuideId);
            Assert.Equal("Your tasks are here.", game.View<GuideView>().Tips.Str[1].text);
            // MoreInfoTrans starts at x 0, so passing -449 shows that the click reached
            // OnClickMoreInfo.
            Assert.True(game.RunUntil(() => home.MoreInfoTrans.localPosition.x < -449), game.Log); // the touch went on: the menu folded
            Assert.False(UserModel<GuideModel, GuideConfig>.User.Finished);

            game.View<GuideView>().Mask.OnRectClick(); // the stage's last step: the tasks button
            // Following the stage's last step finishes the guide: Finished turns true, the tasks
            // view opens and GuideView closes.
            Assert.True(game.RunUntil(() => UserModel<GuideModel, GuideConfig>.User.Finished && game.View<MissionListView>() != null), game.Log);
            Assert.Contains("id=100002", LastPost(game, "guide/Trigger"));
            Assert.Null(game.View<GuideView>());
        }
    }

    // where the next login goes on: a stage stopped midway starts again at its first step, a finished one goes on to the
    // next stage's first step, the last finished stage leaves no guide
    [Fact]
    public void AStageStoppedMidwayStartsAgainAndAFinishedOneGoesOnToTheNext()
    {
        // Only guide_type 1 rows are written: stage 1 holds 100001 and then 100002, and stage 2
        // holds 100101. Results[1] is set by hand for each case, and GetEnableGuide gives the step
        // that a login would show.
        using (var game = new Game())
        {
            game.Table("guide", "[{\"guide_id\":100001,\"pre_id\":0,\"stage\":1,\"guide_type\":1},{\"guide_id\":100002,\"pre_id\":100001,\"stage\":1,\"guide_type\":1},"
                + "{\"guide_id\":100101,\"pre_id\":0,\"stage\":2,\"guide_type\":1}]");
            game.Start("StartupScene");
            Assert.True(game.RunUntil(() => game.View<StartupView>() != null));
            ConfigLoader.LoadFromJson(false);
            var model = UserModel<GuideModel, GuideConfig>.User;

            model.Results[1] = new GuideModel.GuideResult { GuideId = 100002, GuideType = 1, Finished = false };
            // Stage 1 stopped unfinished at 100002, so the guide starts that stage again at its
            // first step, 100001.
            Assert.Equal(100001, model.GetEnableGuide().guide_id);
            Assert.True(model.CheckFinished(100002)); // not done yet
            model.Results[1].Finished = true;
            // Once the same step is finished, the guide goes on to stage 2's first step, 100101.
            Assert.Equal(100101, model.GetEnableGuide().guide_id);
            Assert.False(model.CheckFinished(100001));
            model.Results[1].GuideId = 100101;
            // 100101 is the last stage's step, so with it finished the model reports the whole
            // guide as finished.
            Assert.True(model.Finished);
        }
    }

    private static string LastPost(Game game, string route)
    {
        // Returns the Value of the latest request whose Key is route, under the lock on Requests;
        // Last throws if that route was never requested.
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == route).Value;
    }
}

// The object actions of Scripts/Animation where the game uses them: a battle's units walk in to their places (Anim.MoveTo,
// delayed by the unit's entry delay, over the entry time) and the action is released when it ends.
public class AnimationTests
{
    /// <summary>
    /// Starts a quest battle for event 5001 from the battle tables and dresses its stage and heads
    /// with the BattleTests helpers before the walk-in is watched.
    /// </summary>
    [Fact]
    public void BattleUnitsWalkInToTheirPlacesOverTheEntryTimeAndTheMoveIsReleased()
    {
        using (var game = new Game("battle"))
        {
            BattleTests.Tables(game);
            ConfigLoader.LoadFromJson(false);
            ViewPath.Init();
            QuestRequest.SetBattleEventId(5001);
            BattleHelper.Type = BattleHelper.BattleType.QuestBattle;
            QuestRequest.EventBattleStart(BattleHelper.JumpBattle);
            Assert.True(game.RunUntil(() => BattleScene.Instance != null && BattleECS.ECS.Screen != null));
            BattleTests.Stage(BattleECS.ECS.Screen);
            BattleTests.Heads(BattleECS.ECS.UI);
            PlayerLoop.realTime = false;

            Assert.True(game.RunUntil(() => Object.FindObjectsOfType<Anim.MoveTo>().Any()), game.Log);
            var move = Object.FindObjectsOfType<Anim.MoveTo>().First();
            Transform unit = move.transform;
            Vector3 start = unit.localPosition, end = move.EndPos;
            Assert.NotEqual(start, end);
            // The move's Duration plus the unit's entry delay comes to one second within three
            // decimals; for example, a 0.2 delay leaves a 0.8 s move. The unit is found among
            // users and enemies by its Spine object's transform.
            Assert.Equal(1f, move.Duration + BattleECS.ECS.EntityManager.users.Values.Concat(BattleECS.ECS.EntityManager.GetEnemys().Values)
                .First(e => e.Spine.Unit.transform == unit).Info.entry_delay, 3); // battle_unit_entry_time 1000 ms

            // The unit leaves its start and is short of the end while moving; move == null becomes
            // true once the component is destroyed, and the unit then stands exactly at EndPos.
            Assert.True(game.RunUntil(() => unit.localPosition != start), game.Log);
            Assert.NotEqual(end, unit.localPosition); // on its way
            Assert.True(game.RunUntil(() => move == null), game.Log);
            Assert.Equal(end, unit.localPosition);
        }
    }
}
