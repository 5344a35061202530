/*
 * Drives the friends features through the real views: each test builds a Game on a canned answer
 * set, logs in, opens FriendView from HomeView and waits for its rows, then clicks on to a
 * friend's info, town, message board or emote view. It checks the texts shown and the routes the
 * local server received. The static helpers edit loaded prefab assets, so each must run before the
 * click that instantiates its view. Wait and Shown poll the scene, and Sent counts the requests of
 * one route under the lock of the server's request list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Friends, opened from the home screen as the player opens them (HomeView's friends button), and from a friend's
// info their town, their message board and its emotes. Answers from tests/data/social (finding, following, a
// friend's info, town, board and replies) and tests/data/social-black (the friend in the player's black list).
public class SocialTests
{
    private readonly ITestOutputHelper _out;
    public SocialTests(ITestOutputHelper output) { _out = output; }

    // The cell that a real view prefab's list holds (prefabs are not written: the placeholder list holds a blank cell).
    private static void Cells<T>(System.Func<T, TableViewController> table, string cell) where T : Component
    {
        // Loads the view prefab whose path ends in T's type name and edits that loaded asset
        // itself, so views instantiated from it afterwards carry the cell; the edit must come
        // before the click that opens the view.
        var prefab = Resources.Load<GameObject>("Prefabs/View/" + typeof(T).Name).GetComponent<T>();
        table(prefab).CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/" + cell);
    }

    // A real FriendInfoView prefab holds one trump icon for each of the five elements (the placeholder holds one).
    private static void TrumpIcons()
    {
        var view = Resources.Load<GameObject>("Prefabs/View/FriendInfoView").GetComponent<FriendInfoView>();
        // Element 0 keeps the prefab's own icon and elements 1 to 4 are clones placed under the
        // same parent, giving an array of five.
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
        // Only components whose game object is active in the hierarchy count, so the result holds
        // the rows on screen; the order is that of FindObjectsOfType, so index 0 is a definite row
        // only when one row is shown.
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    private T Wait<T>(Game game) where T : Behaviour
    {
        // RunUntil reports whether the condition held; on failure every Debug line is written to
        // the test output before the assert fails with the view's type name, and on success the
        // open view is returned.
        bool open = game.RunUntil(() => game.View<T>() != null);
        if (!open) foreach (var line in Debug.lines) _out.WriteLine(line);
        Assert.True(open, typeof(T).Name + " did not open");
        return game.View<T>();
    }

    private FriendView OpenFriends(Game game)
    {
        // Logging in comes first so HomeView is open; the cell is set on FriendView's prefab
        // before the friends button instantiates the view.
        game.LogIn();
        Cells<FriendView>(v => v.Table, "FriendListCell");
        game.View<HomeView>().OnClickFriends();
        var view = Wait<FriendView>(game);
        // This wait is not asserted, so a list that stays empty still returns; callers that index
        // row 0 rely on the data set having a followed player.
        game.RunUntil(() => Shown<FriendListCell>().Count > 0);
        return view;
    }

    [Fact]
    public void FriendsListShowsTheFollowedPlayers()
    {
        using (var game = new Game("social"))
        {
            OpenFriends(game);

            // Opening the friends view asks for both the followed list and the fans list; the rows
            // shown first are the followed ones.
            Assert.True(game.Requested("Friend/FollowList") && game.Requested("Friend/FansList"));
            Assert.Equal(new[] { "Mira" }, Shown<FriendListCell>().Select(c => c.PlayerName.text));
        }
    }
    // A row's own button changes the relation, and the list shows it at once: unfollowed, Mira leaves the followed
    // page; on the fans page, followed back, her row reads friends.
    [Fact]
    public void AFriendsRowShowsItsNewRelationAfterItsButton()
    {
        using (var game = new Game("social"))
        {
            // The two text rows give the relation labels; the cell shows them inside brackets, so
            // Fan reads as [Fan].
            game.Table("text", "[{\"ID\":11200005,\"description\":\"Fan\"},{\"ID\":11200006,\"description\":\"Friends\"}]");
            var friends = OpenFriends(game);
            // On the followed page the row's confirm unfollows; the row then leaves the list and,
            // with no row left, the empty text is shown.
            Shown<FriendListCell>()[0].OnClickConfirm();
            Assert.True(game.RunUntil(() => Shown<FriendListCell>().Count == 0), game.Log);
            Assert.True(friends.EmptyText.gameObject.activeSelf);

            // On the fans page the only row is labelled Fan until its confirm follows back, which
            // turns the same row's label to [Friends] without reopening the view.
            friends.OnClickFans();
            game.RunUntil(() => Shown<FriendListCell>().Count > 0);
            Assert.Equal("[Fan]", Shown<FriendListCell>()[0].FriendRelationDes.text);
            Shown<FriendListCell>()[0].OnClickConfirm();
            Assert.True(game.RunUntil(() => Shown<FriendListCell>().Any(c => c.FriendRelationDes.text == "[Friends]")), game.Log);
            Assert.True(game.Requested("Friend/UnFollow") && game.Requested("Friend/Follow"));
        }
    }
    [Fact]
    public void ClickingAFriendShowsTheirInfo()
    {
        using (var game = new Game("social"))
        {
            OpenFriends(game);
            TrumpIcons();
            // Clicking a row requests that friend's info and opens FriendInfoView, built from the
            // prefab whose five trump icons were set just before.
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
            // The typed text is the player id that the search route receives, checked on the
            // request below.
            find.SearchInput.text = "30003";
            find.OnClickConfirm();
            Wait<FriendResultView>(game);
            game.RunUntil(() => Shown<FriendSearchIcon>().Count > 0);

            // Direct reads of the request list take its lock, as every other direct read in these
            // tests does.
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
            // The wait holds until TownView is open and the tile manager holds tiles, so the
            // friend's map is loaded before the model checks.
            Assert.True(game.RunUntil(() => game.View<TownView>() != null && TilemapInterface.I.TileManager.AllTiles.Count > 0), game.Log);

            lock (game.Server.Requests)
                Assert.Contains(game.Server.Requests, r => r.Key == "Town/GetFriendTown" && r.Value.Contains("fUid=2"));
            Assert.Equal(VELDEBEXTownType.Friend, TownModel.User.TownType);
            Assert.Equal("Mira", TownModel.User.username);
            Assert.Equal("Mira Town", TownModel.User.friend_town_name);
            Assert.Equal(new Vector3Int(3, 2, 0), BuildingModel.Get("m1").Pos);
        }
    }
    [Fact]
    public void APlayerInMyBlackListHasNeitherTownNorBoardOpened()
    {
        using (var game = new Game("social-black"))
        {
            // Both texts take the friend's name in place of {0}, which is what the tips below are
            // matched against.
            game.Table("text", "[{\"ID\":10200077,\"description\":\"{0} is in your black list\"},{\"ID\":10200091,\"description\":\"No chat with {0}\"}]");
            OpenFriends(game);
            TrumpIcons();
            Shown<FriendListCell>()[0].OnCellClick();
            var info = Wait<FriendInfoView>(game);
            info.OnEnter();
            info.OnChat();
            game.RunUntil(() => Game.Tip("Mira is in your black list") && Game.Tip("No chat with Mira"));

            Assert.True(Game.Tip("Mira is in your black list"));
            Assert.True(Game.Tip("No chat with Mira"));
            // With a condition that never holds, RunUntil just lets the game advance up to its
            // limit, so a late request would still be recorded before the checks that none went
            // out.
            game.RunUntil(() => false, 10);
            Assert.False(game.Requested("Town/GetFriendTown"));
            Assert.False(game.Requested("message/TaMessageBoard"));
            Assert.Null(game.View<TownView>());
        }
    }
    // From a friend's info, the chat button opens their message board (in a new run of the game: no message sent yet).
    private MessageBoardView OpenBoard(Game game)
    {
        // lastMessageTime is static and outlives a test; at -10 the ten-second check passes from
        // the start, e.g. at time 0 the difference is 0 - (-10) = 10.
        MessageBoardModel.lastMessageTime = -10f;
        OpenFriends(game);
        TrumpIcons();
        Shown<FriendListCell>()[0].OnCellClick();
        // The board's cell is set on its prefab, and its input field given a Text placeholder if
        // it has none, before the chat button opens the board.
        Cells<MessageBoardView>(v => v.Table, "MessageListCell");
        var prefab = Resources.Load<GameObject>("Prefabs/View/MessageBoardView").GetComponent<MessageBoardView>();
        prefab.inputField.placeholder = prefab.inputField.placeholder ?? prefab.inputField.gameObject.AddComponent<UnityEngine.UI.Text>();
        Wait<FriendInfoView>(game).OnChat();
        return Wait<MessageBoardView>(game);
    }

    // The emote view's group list and emote grid, as its prefab holds them.
    private static void EmoteLists()
    {
        var view = Resources.Load<GameObject>("Prefabs/View/EmoteView").GetComponent<EmoteView>();
        view.GroupPage.Group = Game.List<HListController>(view.GroupPage, "Prefabs/Cell/EmoteGroupIcon", new Vector2(900, 80));
        view.GridPage.Grid = Game.List<GridListController>(view.GridPage, "Prefabs/Cell/EmoteIcon", new Vector2(900, 400));
    }

    [Fact]
    public void AMessagesRepliesAreReadAndAnsweredOnTheBoard()
    {
        using (var game = new Game("social"))
        {
            var board = OpenBoard(game);
            // Clicking the first message asks for its replies with message_id=11, and the list
            // then holds only that reply.
            game.RunUntil(() => Shown<MessageListCell>().Count > 0);
            Shown<MessageListCell>()[0].OnCellClick();
            Assert.True(game.RunUntil(() => Shown<MessageListCell>().Select(c => c.Message.text).SequenceEqual(new[] { "Nice place" })), game.Log);
            lock (game.Server.Requests)
                Assert.Contains(game.Server.Requests, r => r.Key == "message/Reply" && r.Value.Contains("message_id=11"));

            board.inputField.text = "";
            board.LeaveMessage();
            game.RunUntil(() => false, 10);
            Assert.Equal(0, Sent(game, "message/ReplyMessage"));

            // With a message selected, the board sends the text as a reply to message 11 on
            // message/ReplyMessage and not as a new LeaveMessage.
            board.inputField.text = "Thanks Mira";
            board.LeaveMessage();
            Assert.True(game.RunUntil(() => Sent(game, "message/ReplyMessage") == 1));
            lock (game.Server.Requests)
                Assert.Contains(game.Server.Requests, r => r.Key == "message/ReplyMessage" && r.Value.Contains("message_id=11") && r.Value.Contains("Thanks"));
            Assert.Equal(0, Sent(game, "message/LeaveMessage"));
        }
    }
    [Fact]
    public void AnEmotePickedOnTheBoardIsSentAndBecomesOftenUsed()
    {
        using (var game = new Game("social"))
        {
            var board = OpenBoard(game);
            EmoteLists();
            board.OpenEmote();
            var view = Wait<EmoteView>(game);
            Assert.True(game.Requested("message/EmoteTrace"));
            Assert.True(game.RunUntil(() => view.GridPage.Grid.GetUsedCells().Count == 2), game.Log);
            game.RunUntil(() => view.GroupPage.Group.GetUsedCells().Count > 0);
            // the often used group (still empty) and the free group of the emote table
            Assert.Equal(new[] { "Often used", "Smiles" }, view.GroupPage.Group.GetUsedCells().OrderBy(c => c.Index).Select(c => ((EmoteGroupIcon)c).groupName.text));

            // The grid cell at index 1 is the emote with id 80102; clicking it makes it
            // EmoteGroupModel.SelectEmote.
            var wave = view.GridPage.Grid.GetShowCell(1);
            wave.OnCellClick();
            Assert.Equal(80102, EmoteGroupModel.SelectEmote.id);
            view.OnClickSend();
            // Send leaves the emote as a message of type 1 whose text is the emote id.
            Assert.True(game.RunUntil(() => Sent(game, "message/LeaveMessage") == 1));
            lock (game.Server.Requests)
                Assert.Contains(game.Server.Requests, r => r.Key == "message/LeaveMessage" && r.Value.Contains("type=1") && r.Value.Contains("message=80102"));
            // Group 0 is the often used group; after the send it holds exactly the sent emote.
            Assert.True(game.RunUntil(() => EmoteGroupModel.GetGroupList()[0].emoteList.Count == 1));
            Assert.Equal(80102, EmoteGroupModel.GetGroupList()[0].emoteList[0].id);
        }
    }
    [Fact]
    public void ALockedEmoteGroupIsRefusedAndAnOpenOneShowsItsEmotes()
    {
        using (var game = new Game("social"))
        {
            // Group 801 has no condition and group 802 needs user level 30, and 802 shows as
            // locked below.
            game.Table("emote_group", "[{\"id\":801,\"item_name\":\"Smiles\",\"EmoteCondition\":[],\"EmoteCost\":[]},"
                + "{\"id\":802,\"item_name\":\"Party\",\"EmoteCondition\":[{\"type\":\"UserLv\",\"values\":[30]}],\"EmoteCost\":[]}]");
            game.Table("emote", "[{\"id\":80101,\"item_id\":801,\"resource_id\":4001},{\"id\":80201,\"item_id\":802,\"resource_id\":4002}]");
            game.Table("text", "[{\"ID\":88,\"description\":\"{0} is locked\"}]");
            var board = OpenBoard(game);
            EmoteLists();
            board.OpenEmote();
            var view = Wait<EmoteView>(game);
            var groups = view.GroupPage.Group;
            // Three group cells: the often used group plus 801 and 802; 801 is selected on
            // opening.
            Assert.True(game.RunUntil(() => groups.GetUsedCells().Count == 3), game.Log);
            Assert.Equal(801, EmoteGroupModel.selectGroup.group_id);

            var party = groups.GetShowCell(2);
            // The locked group's cell shows its lock icon; clicking it gives the locked tip with
            // the group's name and leaves 801 selected.
            Assert.True(((EmoteGroupIcon)party).lockIcon.gameObject.activeSelf);
            party.OnCellClick();
            game.RunUntil(() => Game.Tip("Party is locked"));
            Assert.True(Game.Tip("Party is locked"));
            Assert.Equal(801, EmoteGroupModel.selectGroup.group_id);

            // the often used group has no emote sent yet: the grid empties
            groups.GetShowCell(0).OnCellClick();
            // The often used group has id 0; with nothing sent in this run its grid holds no cell.
            Assert.Equal(0, EmoteGroupModel.selectGroup.group_id);
            Assert.True(game.RunUntil(() => view.GridPage.Grid.GetUsedCells().Count == 0));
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
            var board = OpenBoard(game);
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
            // A second message within ten seconds is refused: the count stays at 1 and the
            // too-fast tip is shown instead.
            board.inputField.text = "Hello again";
            board.LeaveMessage();
            game.RunUntil(() => false, 10);
            Assert.Equal(1, Sent(game, "message/LeaveMessage"));
            // The tip is found as an active ChangeTextAlpha with a child Text, inactive children
            // included in the search, that reads the too-fast text.
            Assert.True(Object.FindObjectsOfType<ChangeTextAlpha>().Any(t => t.isActiveAndEnabled
                && t.GetComponentsInChildren<UnityEngine.UI.Text>(true).Any(x => x.text == "Too fast")), "the too-fast tip is not shown");

            // ten seconds on, the next message goes
            game.RunUntil(() => Time.unscaledTime - MessageBoardModel.lastMessageTime >= 10f, 2000);
            // unscaledTime is now at least ten seconds past lastMessageTime, e.g. a send at 3.2 s
            // frees the next from 13.2 s, so this text goes out as the second LeaveMessage.
            board.inputField.text = "Hello again";
            board.LeaveMessage();
            Assert.True(game.RunUntil(() => Sent(game, "message/LeaveMessage") == 2));
        }
    }
}
