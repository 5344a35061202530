using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Friends, opened from the home screen as the player opens them (HomeView's friends button). Answers from
// tests/data/social (which also holds the answers for finding, following, a friend's info, town and board).
public class SocialTests
{
    private readonly ITestOutputHelper _out;
    public SocialTests(ITestOutputHelper output) { _out = output; }

    // The cell that a real view prefab's list holds (prefabs are not written: the placeholder list holds a blank cell).
    private static void Cells<T>(System.Func<T, TableViewController> table, string cell) where T : Component
    {
        var prefab = Resources.Load<GameObject>("Prefabs/View/" + typeof(T).Name).GetComponent<T>();
        table(prefab).CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/" + cell);
    }

    // A real FriendInfoView prefab holds one trump icon for each of the five elements (the placeholder holds one).
    private static void TrumpIcons()
    {
        var view = Resources.Load<GameObject>("Prefabs/View/FriendInfoView").GetComponent<FriendInfoView>();
        var icon = view.TeamTrumpIcon[0];
        view.TeamTrumpIcon = Enumerable.Range(0, 5)
            .Select(i => i == 0 ? icon : Object.Instantiate(icon.gameObject, icon.transform.parent).GetComponent<TeamTrumpIcon>())
            .ToArray();
    }

    // What the real FriendFindView and FriendResultView prefabs hold: the search field's placeholder text, and
    // the result view's vertical list (a bare TableViewController lays out nothing) with its cell.
    private static void FindViews()
    {
        var find = Resources.Load<GameObject>("Prefabs/View/FriendFindView").GetComponent<FriendFindView>();
        var placeholder = new GameObject("Placeholder", typeof(RectTransform));
        placeholder.transform.SetParent(find.SearchInput.transform, false);
        find.SearchInput.placeholder = placeholder.AddComponent<UIText>();
        var result = Resources.Load<GameObject>("Prefabs/View/FriendResultView").GetComponent<FriendResultView>();
        result.Table = Game.List<VListController>(result, "Prefabs/Cell/FriendSearchIcon", new Vector2(600, 1200));
    }

    private static List<T> Shown<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    private T Wait<T>(Game game) where T : Behaviour
    {
        bool open = game.RunUntil(() => game.View<T>() != null);
        if (!open) foreach (var line in Debug.lines) _out.WriteLine(line);
        Assert.True(open, typeof(T).Name + " did not open");
        return game.View<T>();
    }

    private FriendView OpenFriends(Game game)
    {
        game.LogIn();
        Cells<FriendView>(v => v.Table, "FriendListCell");
        game.View<HomeView>().OnClickFriends();
        var view = Wait<FriendView>(game);
        game.RunUntil(() => Shown<FriendListCell>().Count > 0);
        return view;
    }

    [Fact]
    public void FriendsListShowsTheFollowedPlayers()
    {
        using (var game = new Game("social"))
        {
            OpenFriends(game);

            Assert.True(game.Requested("Friend/FollowList") && game.Requested("Friend/FansList"));
            Assert.Equal(new[] { "Mira" }, Shown<FriendListCell>().Select(c => c.PlayerName.text));
        }
    }
    [Fact]
    public void ClickingAFriendShowsTheirInfo()
    {
        using (var game = new Game("social"))
        {
            OpenFriends(game);
            TrumpIcons();
            Shown<FriendListCell>()[0].OnCellClick();
            var info = Wait<FriendInfoView>(game);

            Assert.True(game.Requested("Friend/FriendInfo"));
            Assert.Equal("Mira", info.PlayerName.text);
            Assert.Equal("20002", info.PlayerID.text);
            Assert.Equal("Lv.12", info.PlayerLevel.text);
            Assert.Equal("Mira Town", info.VELDEBEXName.text);
            Assert.DoesNotContain(Debug.lines, l => l.Contains("FriendInfoView"));
        }
    }
    [Fact]
    public void FindingAPlayerByIdAndFollowingThem()
    {
        using (var game = new Game("social"))
        {
            var friends = OpenFriends(game);
            FindViews();
            friends.OnClickSearch();
            var find = Wait<FriendFindView>(game);
            find.SearchInput.text = "30003";
            find.OnClickConfirm();
            Wait<FriendResultView>(game);
            game.RunUntil(() => Shown<FriendSearchIcon>().Count > 0);

            lock (game.Server.Requests)
                Assert.Contains(game.Server.Requests, r => r.Key == "Friend/SearchByUid" && r.Value.Contains("30003"));
            var found = Shown<FriendSearchIcon>()[0];
            Assert.Equal("Tobin", found.PlayerName.text);

            found.OnClickConfirm();
            var data = ModelMgr.GetInstance().GetModel<FriendDataModel>();
            Assert.True(game.RunUntil(() => data.Follows.ContainsKey(3)), "Tobin was not followed");
            Assert.True(game.Requested("Friend/Follow"));
            Assert.Equal(FriendRelation.Follow, data.Follows[3].Relation);
        }
    }
    [Fact]
    public void EnteringAFriendsTownOpensItOnTheMap()
    {
        using (var game = new Game("social"))
        {
            OpenFriends(game);
            TrumpIcons();
            TownTests.DressPrefabs();
            Shown<FriendListCell>()[0].OnCellClick();
            Wait<FriendInfoView>(game).OnEnter();
            Assert.True(game.RunUntil(() => game.View<TownView>() != null && TilemapInterface.I.TileManager.AllTiles.Count > 0), game.Log);

            lock (game.Server.Requests)
                Assert.Contains(game.Server.Requests, r => r.Key == "Town/GetFriendTown" && r.Value.Contains("fUid=2"));
            Assert.Equal(VELDEBEXTownType.Friend, TownModel.User.TownType);
            Assert.Equal("Mira", TownModel.User.username);
            Assert.Equal("Mira Town", TownModel.User.friend_town_name);
            Assert.Equal(new Vector3Int(3, 2, 0), BuildingModel.Get("m1").Pos);
        }
    }
    private static int Sent(Game game, string route)
    {
        lock (game.Server.Requests) return game.Server.Requests.Count(r => r.Key == route);
    }

    [Fact]
    public void TheMessageBoardSendsNoEmptyMessageAndAtMostOneInTenSeconds()
    {
        using (var game = new Game("social"))
        {
            game.Table("text", "[{\"ID\":10200068,\"description\":\"Too fast\"}]");
            OpenFriends(game);
            TrumpIcons();
            Shown<FriendListCell>()[0].OnCellClick();
            Cells<MessageBoardView>(v => v.Table, "MessageListCell");
            Wait<FriendInfoView>(game).OnChat();
            var board = Wait<MessageBoardView>(game);
            Assert.True(game.Requested("message/TaMessageBoard"));
            game.RunUntil(() => Shown<MessageListCell>().Count > 0);
            Assert.Equal(new[] { "Welcome to my town" }, Shown<MessageListCell>().Select(c => c.Message.text));

            board.inputField.text = "";
            board.LeaveMessage();
            game.RunUntil(() => false, 10);
            Assert.Equal(0, Sent(game, "message/LeaveMessage"));

            board.inputField.text = "Hello Mira";
            board.LeaveMessage();
            Assert.True(game.RunUntil(() => Sent(game, "message/LeaveMessage") == 1));
            Assert.Equal("", board.inputField.text);
            lock (game.Server.Requests)
                Assert.Contains(game.Server.Requests, r => r.Key == "message/LeaveMessage" && r.Value.Contains("fUid=2") && r.Value.Contains("Hello"));

            game.RunUntil(() => false, 10);
            board.inputField.text = "Hello again";
            board.LeaveMessage();
            game.RunUntil(() => false, 10);
            Assert.Equal(1, Sent(game, "message/LeaveMessage"));
            Assert.True(Object.FindObjectsOfType<ChangeTextAlpha>().Any(t => t.isActiveAndEnabled
                && t.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(x => x.text == "Too fast")), "the too-fast tip is not shown");

            // ten seconds on, the next message goes
            game.RunUntil(() => Time.unscaledTime - MessageBoardModel.lastMessageTime >= 10f, 2000);
            board.inputField.text = "Hello again";
            board.LeaveMessage();
            Assert.True(game.RunUntil(() => Sent(game, "message/LeaveMessage") == 2));
        }
    }
}
