using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Mail: HomeView's mail button asks Mail/GetMail and opens MailListView; one mail is claimed through
// Mail/GetAward (a tip tells what came), all through Mail/BatchGetAward (BatchRewardListView lists it); the
// answers' changed values are the player's.
// Login bonus: User/IntoGame's user_daily["login_bonus"] opens LoginRewardView on the home screen.
public class MailTests
{
    /// <summary>
    /// Texts the mail and login bonus views read. The full-cards warning is 11700005 followed by
    /// 11700007, and 11900007 joins a themed bonus's start and end.
    /// </summary>
    private const string Texts = "[{\"ID\":11700002,\"description\":\"Soul\"},{\"ID\":11700003,\"description\":\"Gold\"},"
        + "{\"ID\":10200016,\"description\":\"No mail to claim\"},{\"ID\":11300002,\"description\":\"Mail is kept 30 days\"},"
        + "{\"ID\":11700005,\"description\":\"Your cards are full\"},{\"ID\":11700006,\"description\":\", \"},"
        + "{\"ID\":11700007,\"description\":\": the rest stays in the mailbox\"},"
        + "{\"ID\":10200150,\"description\":\"{0} friends sent you {1} friendship\"},{\"ID\":11900007,\"description\":\"{0} - {1}\"},"
        + "{\"ID\":10101023,\"description\":\"Login bonus\"},{\"ID\":10102014,\"description\":\"Today's bonus was sent to you\"}]";

    /// <summary>
    /// A mailbox answer with no mail and a total of 0.
    /// </summary>
    private const string EmptyMailbox = "{\"code\":0,\"msg\":\"\",\"data\":{\"total_num\":0,\"mail\":[]}}";

    private static Game LoggedIn(string area)
    {
        var game = new Game(area);
        game.Table("text", Texts);
        game.Table("item", "[{\"item_id\":9,\"item_name\":\"Gold\",\"rarity\":1},{\"item_id\":10,\"item_name\":\"Soul\",\"rarity\":1},{\"item_id\":11,\"item_name\":\"Friendship\",\"rarity\":1}]");
        game.Table("resources", "[{\"res_id\":1,\"icon\":\"login_bonus_1\",\"icon_big\":\"login_bonus_bg_1\"}]");
        // Daily has sort 1 and Spring sort 0, so Spring shows first. Only Spring has start and end
        // times, and they show on its page.
        game.Table("login_bonus_list", "[{\"id\":1,\"type\":1,\"name\":\"Daily\",\"sort\":1,\"bg_pic\":1,\"start_time\":0,\"end_time\":0},"
            + "{\"id\":2,\"type\":2,\"name\":\"Spring\",\"sort\":0,\"bg_pic\":1,\"start_time\":1704067200,\"end_time\":1706659200}]");
        // Three days for each bonus. Each day's Reward is what the day's alert tells of.
        game.Table("login_bonus", "[{\"id\":101,\"login_bonus_id\":1,\"day\":1,\"Reward\":[{\"type\":\"gold\",\"id\":0,\"num\":100}]},"
            + "{\"id\":102,\"login_bonus_id\":1,\"day\":2,\"Reward\":[{\"type\":\"soul\",\"id\":0,\"num\":20}]},"
            + "{\"id\":103,\"login_bonus_id\":1,\"day\":3,\"Reward\":[{\"type\":\"gold\",\"id\":0,\"num\":300}]},"
            + "{\"id\":201,\"login_bonus_id\":2,\"day\":1,\"Reward\":[{\"type\":\"gold\",\"id\":0,\"num\":500}]},"
            + "{\"id\":202,\"login_bonus_id\":2,\"day\":2,\"Reward\":[{\"type\":\"gold\",\"id\":0,\"num\":500}]},"
            + "{\"id\":203,\"login_bonus_id\":2,\"day\":3,\"Reward\":[{\"type\":\"soul\",\"id\":0,\"num\":50}]}]");
        PlayerModel.friendlyShowState = FriendlyShowState.None; // shown once a run: as a new run starts, after other tests' games
        game.LogIn();
        return game;
    }

    // The server's answer to a route from now on, as the server's mailbox changes.
    private static void Answer(Game game, string route, string json)
    {
        // A route with a folder part, such as Mail/GetMail, needs its folder made. Writing
        // replaces any earlier answer for the route.
        string file = Path.Combine(game.Server.DataFolder, route + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, json);
    }

    /// <summary>
    /// A condition that is never true just runs n frames.
    /// </summary>
    private static void Frames(Game game, int n = 5) { game.RunUntil(() => false, n); }

    private static MailListView OpenMail(Game game)
    {
        game.View<HomeView>().OnClickEmails();
        Assert.True(game.RunUntil(() => game.View<MailListView>() != null), game.Log);
        var view = game.View<MailListView>();
        // as the screen's prefab holds them: three tabs (common, limited, record) wired to the screen, mail cells
        view.TagHead.TabTargets = new[] { new TabTarget("Mail", null), new TabTarget("Limited", null), new TabTarget("Record", null) };
        view.TagHead.OnTabChange.AddListener(view.OnTabChanged);
        view.GridList.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/MailIconNew");
        Frames(game);
        return view;
    }

    private static MailIconNew[] Cells(MailListView view)
    {
        // Only active cells are counted, so a cell left over from a longer list does not show as a
        // mail.
        return view.GridList.GetUsedCells().Where(c => c.isActiveAndEnabled).OrderBy(c => c.Index).Cast<MailIconNew>().ToArray();
    }

    private static string LastPost(Game game, string route)
    {
        // The last body posted to the route. Last throws if the route was never posted.
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == route).Value;
    }

    [Fact]
    public void TheMailboxListsTheServersMailsAndClaimingOneTellsWhatCame()
    {
        using (var game = LoggedIn("mail"))
        {
            var view = OpenMail(game);

            // The count comes from the first Mail/GetMail answer's total_num.
            Assert.Equal("2", view.MailCount.text);
            Assert.Equal(new[] { "Welcome", "Sorry" }, Cells(view).Select(c => c.Title.text));
            Assert.Equal("A gift for you", Cells(view)[0].Content.text);
            Assert.True(view.BtnCollect.enabled);

            // Set before the claim, so the mailbox fetched after it no longer holds m1.
            Answer(game, "Mail/GetMail", "{\"code\":0,\"msg\":\"\",\"data\":{\"total_num\":1,\"mail\":["
                + "{\"mail_id\":\"m2\",\"title\":\"Sorry\",\"content\":\"For the downtime\",\"create_time\":1700000100,\"expire_time\":0,"
                + "\"reward\":{\"type\":\"soul\",\"id\":0,\"num\":20}}]}}");
            Cells(view)[0].GetReward();
            Assert.True(game.RunUntil(() => Game.Tips().Length > 0), game.Log);
            Frames(game);

            Assert.Contains("mail_id=m1", LastPost(game, "Mail/GetAward"));
            Assert.Equal(new[] { "Gold x100" }, Game.Tips());
            // The gold from the claim's answer, not added up on the device.
            Assert.Equal(1100, PlayerModel.gold); // the answer's changed user_base
            Assert.Equal("1", view.MailCount.text);
            Assert.Equal(new[] { "Sorry" }, Cells(view).Select(c => c.Title.text));
        }
    }

    [Fact]
    public void ClaimingAllListsWhatCameAndEmptiesTheMailbox()
    {
        using (var game = LoggedIn("mail"))
        {
            // as the reward list's prefab holds it: a vertical list of BatchRewardIcon rows
            var batch = Resources.Load<GameObject>("Prefabs/View/BatchRewardListView").GetComponent<BatchRewardListView>();
            batch.Grid = Game.List<VListController>(batch, "Prefabs/Cell/BatchRewardIcon", new Vector2(377, 300), TableCellDefaultPos.Bottom);
            // the mail button's red dot, as the home screen's prefab holds it: the heartbeat's count, then the mailbox's
            var dot = new GameObject("MailRedDot");
            // The dot stays inactive until its fields are set, so it only reads the count once
            // they are there. It shows 3 before the mailbox is opened.
            dot.SetActive(false);
            var tip = dot.AddComponent<RedDotTip>();
            tip.RedDot = RedDotMold.Mail;
            tip.RedNode = new GameObject("Node");
            tip.VELDEBEXText = new GameObject("Num").AddComponent<UIText>();
            dot.SetActive(true);
            Assert.True(tip.RedNode.activeSelf);
            Assert.Equal("3", tip.VELDEBEXText.text);
            var view = OpenMail(game);
            // Once the mailbox is fetched, the dot shows its count of 2.
            Assert.Equal("2", tip.VELDEBEXText.text);

            // Set before the claim, so the refresh after it finds the mailbox empty.
            Answer(game, "Mail/GetMail", EmptyMailbox);
            view.GetBatchMail();
            Assert.True(game.RunUntil(() => game.View<BatchRewardListView>() != null), game.Log);
            Frames(game);

            Assert.Contains("tag=1", LastPost(game, "Mail/BatchGetAward"));
            var rows = game.View<BatchRewardListView>().Grid.GetUsedCells().OrderBy(c => c.Index).Cast<BatchRewardIcon>().ToArray();
            Assert.Equal(new[] { "Gold", "Soul" }, rows.Select(r => r.ResName.text));
            Assert.Equal(new[] { "x100", "x20" }, rows.Select(r => r.ResCount.text));
            Assert.Equal(1100, PlayerModel.gold);
            Assert.Equal(120, PlayerModel.soul);
            Assert.Equal("0", view.MailCount.text);
            Assert.Empty(Cells(view));
            Assert.False(tip.RedNode.activeSelf);
        }
    }

    [Fact]
    public void TheDaysLoginBonusIsShownAndTakenAfterLogin()
    {
        using (var game = LoggedIn("login-bonus"))
        {
            Assert.True(game.RunUntil(() => game.View<LoginRewardView>() != null), game.Log);
            var view = game.View<LoginRewardView>();
            Frames(game);

            var icons = view.GetComponentsInChildren<LoginRewardIconNew>().OrderBy(i => i.Index).ToArray();
            Assert.Equal(new[] { "1", "2", "3" }, icons.Select(i => i.DayText.text));
            // Days 1 and 2 show their tip and day 3 does not.
            Assert.Equal(new[] { true, true, false }, icons.Select(i => i.RewardTip.activeSelf));

            // today's stamp falls on day 2, then the alert tells what came
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null, 120), game.Log);
            var alert = game.View<AlertRewardView>();
            Assert.Equal("Login bonus", alert.TitleText.text);
            Assert.Equal("Today's bonus was sent to you", alert.LoginRewardItem.MsgText.text);

            view.OnCloseClick();
            Frames(game);
            Assert.Null(game.View<LoginRewardView>());
            // With the last page closed, the model has no page left to show.
            Assert.False(ModelMgr.GetInstance().GetModel<LoginRewardDataModel>().HaveNext());
        }
    }

    // Rules and error paths the mailbox rests on.

    [Fact]
    public void AnEmptyMailboxShowsNoMailAndClaimingAllIsRefusedWithTheCodesMessage()
    {
        using (var game = LoggedIn("mail"))
        {
            // Set before opening, so the very first fetch is empty.
            Answer(game, "Mail/GetMail", EmptyMailbox);
            var view = OpenMail(game);

            Assert.Equal("0", view.MailCount.text);
            Assert.Empty(Cells(view));
            Assert.False(view.BtnCollect.enabled);
            Assert.Equal("Mail is kept 30 days", view.MailTipText.text);

            // Claiming all is refused on the device: the tip shows and no request goes.
            view.GetBatchMail();
            Assert.True(game.RunUntil(() => Game.Tips().Length > 0), game.Log);
            Assert.Equal(new[] { "No mail to claim" }, Game.Tips());
            Assert.False(game.Requested("Mail/BatchGetAward"));
        }
    }

    [Fact]
    public void AClaimTheServerHoldsBackForFullCardsGetsTheCodesWarning()
    {
        using (var game = LoggedIn("mail"))
        {
            var view = OpenMail(game);
            // A claim answer that names trump as full.
            Answer(game, "Mail/GetAward", "{\"code\":0,\"msg\":\"\",\"data\":{\"full\":[\"trump\"]}}");

            Cells(view)[1].GetReward();
            Assert.True(game.RunUntil(() => Game.Tips().Length > 0), game.Log);

            Assert.Contains("mail_id=m2", LastPost(game, "Mail/GetAward"));
            Assert.Equal(new[] { "Your cards are full: the rest stays in the mailbox" }, Game.Tips());
            // The warning is cleared once it has been shown.
            Assert.Null(RewardModel.NeedWarning);
        }
    }

    // Ten mails a page: the page buttons ask the server for that page; claiming the only mail of the last page
    // asks for the page before it.
    [Fact]
    public void PagesHoldTenMailsAndClaimingTheLastMailOfAPageGoesBackOne()
    {
        using (var game = LoggedIn("mail"))
        {
            // A total of 21 makes three pages of ten: 1 to 10, 11 to 20, and 21 alone.
            Answer(game, "Mail/GetMail", "{\"code\":0,\"msg\":\"\",\"data\":{\"total_num\":21,\"mail\":["
                + "{\"mail_id\":\"m21\",\"title\":\"Last\",\"content\":\"\",\"create_time\":1700000000,\"expire_time\":0,"
                + "\"reward\":{\"type\":\"gold\",\"id\":0,\"num\":1}}]}}");
            var view = OpenMail(game);
            view.PageCom.Changed.AddListener(view.OnPageChanged); // as the prefab wires the page control to the screen
            Assert.Equal("<size=24>1</size><size=24>/3</size>", view.PageCom.PageTip.text);

            view.PageCom.OnClickNext();
            Frames(game);
            view.PageCom.OnClickNext();
            Frames(game);
            // Page 3 starts at mail 21, so it asks for index 20.
            Assert.Contains("index=20", LastPost(game, "Mail/GetMail"));
            Assert.Equal("<size=24>3</size><size=24>/3</size>", view.PageCom.PageTip.text);
            Assert.False(view.PageCom.NextBtn.gameObject.activeSelf);

            Cells(view)[0].GetReward();
            Assert.True(game.RunUntil(() => Game.Tips().Length > 0), game.Log);
            // With page 3's only mail gone, the fetch asks for page 2 at index 10.
            Assert.Contains("index=10", LastPost(game, "Mail/GetMail"));
        }
    }

    // Two bonuses on one day: the one of the lower sort first (a themed one shows its dates), closing shows the
    // next, closing the last closes the screen and then the friendship that user_daily["friendly"] brought.
    [Fact]
    public void LoginBonusesShowOneByOneInTheirOrderThenTheFriendshipOfTheSameAnswer()
    {
        using (var game = LoggedIn("login-bonus-two"))
        {
            Assert.True(game.RunUntil(() => game.View<LoginRewardView>() != null), game.Log);
            var view = game.View<LoginRewardView>();
            Frames(game);
            var model = ModelMgr.GetInstance().GetModel<LoginRewardDataModel>();

            Assert.Equal("Spring", model.GetNextPage().config.name);
            Assert.Equal(new[] { LoginRewardState.Done, LoginRewardState.Done, LoginRewardState.Getting },
                model.GetNextPage().Rewards.Select(r => r.state));
            Assert.True(view.ActivityTime.gameObject.activeSelf);
            // Each time goes through GetEventTimeStr and they are joined by text 11900007's " - ".
            Assert.Equal(GameTimeTool.GetEventTimeStr(1704067200) + " - " + GameTimeTool.GetEventTimeStr(1706659200), view.ActivityTime.text);

            // the stamp of today falls and its alert opens before the player closes the page
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null, 120), game.Log);
            // Hidden, so the later wait for an AlertRewardView meets the next alert rather than
            // this one.
            game.View<AlertRewardView>().gameObject.SetActive(false);
            view.OnCloseClick();
            Frames(game);
            // Closing a page that is not the last keeps the same view and moves on to the next
            // page.
            Assert.Same(view, game.View<LoginRewardView>());
            Assert.Equal("Daily", model.GetNextPage().config.name);
            Assert.Equal(new[] { LoginRewardState.Getting, LoginRewardState.Next, LoginRewardState.After },
                model.GetNextPage().Rewards.Select(r => r.state));
            Assert.False(view.ActivityTime.gameObject.activeSelf);

            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null, 120), game.Log);
            game.View<AlertRewardView>().gameObject.SetActive(false);
            view.OnCloseClick();
            // Closing the last page brings the friendship alert.
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null), game.Log);

            Assert.True(game.RunUntil(() => game.View<LoginRewardView>() == null), game.Log);
            // Text 10200150 filled with the count and amount from user_daily["friendly"].
            Assert.Equal("2 friends sent you 10 friendship", game.View<AlertRewardView>().LoginRewardItem.MsgText.text);
        }
    }
}
