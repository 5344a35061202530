using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Mail: HomeView's mail button asks Mail/GetMail and opens MailListView; one mail is claimed through
// Mail/GetAward (a tip tells what came), all through Mail/BatchGetAward (BatchRewardListView lists it).
// Login bonus: User/IntoGame's user_daily["login_bonus"] opens LoginRewardView on the home screen.
public class MailTests
{
    private const string Texts = "[{\"ID\":11700002,\"description\":\"Soul\"},{\"ID\":11700003,\"description\":\"Gold\"},"
        + "{\"ID\":10200016,\"description\":\"No mail to claim\"},{\"ID\":11300002,\"description\":\"Mail is kept 30 days\"},"
        + "{\"ID\":11700005,\"description\":\"Your cards are full\"},{\"ID\":11700006,\"description\":\", \"},"
        + "{\"ID\":11700007,\"description\":\": the rest stays in the mailbox\"},"
        + "{\"ID\":10101023,\"description\":\"Login bonus\"},{\"ID\":10102014,\"description\":\"Today's bonus was sent to you\"}]";

    private const string EmptyMailbox = "{\"code\":0,\"msg\":\"\",\"data\":{\"total_num\":0,\"mail\":[]}}";

    private static Game LoggedIn(string area)
    {
        var game = new Game(area);
        game.Table("text", Texts);
        game.Table("item", "[{\"item_id\":9,\"item_name\":\"Gold\",\"rarity\":1},{\"item_id\":10,\"item_name\":\"Soul\",\"rarity\":1}]");
        game.Table("resources", "[{\"res_id\":1,\"icon\":\"login_bonus_1\",\"icon_big\":\"login_bonus_bg_1\"}]");
        game.Table("login_bonus_list", "[{\"id\":1,\"type\":1,\"name\":\"Daily\",\"sort\":1,\"bg_pic\":1,\"start_time\":0,\"end_time\":0}]");
        game.Table("login_bonus", "[{\"id\":101,\"login_bonus_id\":1,\"day\":1,\"Reward\":[{\"type\":\"gold\",\"id\":0,\"num\":100}]},"
            + "{\"id\":102,\"login_bonus_id\":1,\"day\":2,\"Reward\":[{\"type\":\"soul\",\"id\":0,\"num\":20}]},"
            + "{\"id\":103,\"login_bonus_id\":1,\"day\":3,\"Reward\":[{\"type\":\"gold\",\"id\":0,\"num\":300}]}]");
        game.LogIn();
        return game;
    }

    // The server's answer to a route from now on, as the server's mailbox changes.
    private static void Answer(Game game, string route, string json)
    {
        string file = Path.Combine(game.Server.DataFolder, route + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, json);
    }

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

    // A vertical list under a view's prefab, with its scroll content and cells, as the editor makes one.
    private static VListController VList(ViewController owner, string cell, Vector2 size)
    {
        var go = new GameObject("Grid", typeof(RectTransform));
        go.transform.SetParent(owner.transform, false);
        ((RectTransform)go.transform).sizeDelta = size;
        var list = go.AddComponent<VListController>();
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(go.transform, false);
        var rt = (RectTransform)content.transform;
        rt.anchorMin = new Vector2(0, 1);
        rt.anchorMax = new Vector2(1, 1);
        rt.pivot = new Vector2(0.5f, 1);
        go.GetComponent<UnityEngine.UI.ScrollRect>().content = rt;
        list.View = owner;
        list.CellPrefab = Resources.Load<GameObject>(cell);
        return list;
    }

    private static MailIconNew[] Cells(MailListView view)
    {
        return view.GridList.GetUsedCells().Where(c => c.isActiveAndEnabled).OrderBy(c => c.Index).Cast<MailIconNew>().ToArray();
    }

    private static string[] Tips()
    {
        return Object.FindObjectsOfType<ChangeTextAlpha>().Select(t => t.Text.text).ToArray();
    }

    private static string LastPost(Game game, string route)
    {
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == route).Value;
    }

    [Fact]
    public void TheMailboxListsTheServersMailsAndClaimingOneTellsWhatCame()
    {
        using (var game = LoggedIn("mail"))
        {
            var view = OpenMail(game);

            Assert.Equal("2", view.MailCount.text);
            Assert.Equal(new[] { "Welcome", "Sorry" }, Cells(view).Select(c => c.Title.text));
            Assert.Equal("A gift for you", Cells(view)[0].Content.text);
            Assert.True(view.BtnCollect.enabled);

            Answer(game, "Mail/GetMail", "{\"code\":0,\"msg\":\"\",\"data\":{\"total_num\":1,\"mail\":["
                + "{\"mail_id\":\"m2\",\"title\":\"Sorry\",\"content\":\"For the downtime\",\"create_time\":1700000100,\"expire_time\":0,"
                + "\"reward\":{\"type\":\"soul\",\"id\":0,\"num\":20}}]}}");
            Cells(view)[0].GetReward();
            Assert.True(game.RunUntil(() => Tips().Length > 0), game.Log);
            Frames(game);

            Assert.Contains("mail_id=m1", LastPost(game, "Mail/GetAward"));
            Assert.Equal(new[] { "Gold x100" }, Tips());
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
            batch.Grid = VList(batch, "Prefabs/Cell/BatchRewardIcon", new Vector2(377, 300));
            var view = OpenMail(game);

            Answer(game, "Mail/GetMail", EmptyMailbox);
            view.GetBatchMail();
            Assert.True(game.RunUntil(() => game.View<BatchRewardListView>() != null), game.Log);
            Frames(game);

            Assert.Contains("tag=1", LastPost(game, "Mail/BatchGetAward"));
            var rows = game.View<BatchRewardListView>().Grid.GetUsedCells().OrderBy(c => c.Index).Cast<BatchRewardIcon>().ToArray();
            Assert.Equal(new[] { "Gold", "Soul" }, rows.Select(r => r.ResName.text));
            Assert.Equal(new[] { "x100", "x20" }, rows.Select(r => r.ResCount.text));
            Assert.Equal("0", view.MailCount.text);
            Assert.Empty(Cells(view));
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
            Assert.Equal(new[] { true, true, false }, icons.Select(i => i.RewardTip.activeSelf));

            // today's stamp falls on day 2, then the alert tells what came
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null, 120), game.Log);
            var alert = game.View<AlertRewardView>();
            Assert.Equal("Login bonus", alert.TitleText.text);
            Assert.Equal("Today's bonus was sent to you", alert.LoginRewardItem.MsgText.text);

            view.OnCloseClick();
            Frames(game);
            Assert.Null(game.View<LoginRewardView>());
            Assert.False(ModelMgr.GetInstance().GetModel<LoginRewardDataModel>().HaveNext());
        }
    }
}
