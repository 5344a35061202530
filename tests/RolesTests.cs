using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// Roles, team and trump cards: the player (tests/data/roles/User/IntoGame.json) holds Aria (level 1) and Brio
// (level 20, at the cap of its rarity), the cards Sword (t1) and Shield (t2, t3) and a gift; team 1 holds Aria and Sword.
public class RolesTests
{
    private readonly ITestOutputHelper _out;
    public RolesTests(ITestOutputHelper output) { _out = output; }

    // The game's statics live on in this process from an earlier test's game: what a new start of the program
    // has afresh is set so here (the boot singleton that the last game's end destroyed, the tips queue).
    private static void FreshStart()
    {
        const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        typeof(MonoSingleton<AppBootStrap>).GetField("mAlive", statics).SetValue(null, true);
        ((System.Collections.Generic.Queue<string>)typeof(TextChangedView).GetField("Changeds", statics).GetValue(null)).Clear();
        ((System.Collections.Generic.List<ChangeTextAlpha>)typeof(TextChangedView).GetField("Lists", statics).GetValue(null)).Clear();
    }

    private Game LogIn(string texts = null, params string[] tables)
    {
        var game = new Game("roles");
        FreshStart();
        if (texts != null) game.Table("text", texts);
        for (int i = 0; i < tables.Length; i += 2) game.Table(tables[i], tables[i + 1]);
        game.LogIn();
        return game;
    }

    private T Open<T>(Game game, System.Action<HomeView> click) where T : ViewController
    {
        click(game.View<HomeView>());
        bool open = game.RunUntil(() => game.View<T>() != null);
        foreach (var line in Debug.lines) _out.WriteLine(line);
        Assert.True(open, game.Log);
        return game.View<T>();
    }

    // What only the screen's prefab holds: the list's cell prefab and its size on the screen.
    internal static TCell[] Cells<TCell>(Game game, TableViewController list, int columns = 4) where TCell : TableViewCell
    {
        list.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/" + typeof(TCell).Name);
        ((RectTransform)list.transform).sizeDelta = new Vector2(800, 800);
        var grid = list as GridListController;
        if (grid != null) grid.ColumnCount = columns;
        list.Reload();
        game.RunUntil(() => false, 5);
        return list.GetUsedCells().OrderBy(c => c.Index).Cast<TCell>().ToArray();
    }

    // The screen's prefab as the game loads it (Resources keeps it): a placeholder holds one element of each
    // array, so the test gives it as many as the real prefab holds.
    private static T Prefab<T>() where T : Component
    {
        return Resources.Load<GameObject>("Prefabs/View/" + typeof(T).Name).GetComponent<T>();
    }

    // the game's sprite list as a build ships it (path, atlas, sprite on each line), loaded as the game loads it
    private static void SpriteList(Game game, string list)
    {
        System.IO.File.WriteAllText(System.IO.Path.Combine(game.DataPath, "Resources", "Atlas", "spriteinfolist.bytes"), list);
        AtlasLoadMgr.I.LoadSpriteInfo();
    }

    private static T[] Grow<T>(T[] parts, int count) where T : Object
    {
        parts = parts.Where(p => p != null).ToArray(); // the copies an earlier test's game made are gone with it
        var grown = new T[count];
        for (int i = 0; i < count; i++)
        {
            grown[i] = i < parts.Length ? parts[i] : Object.Instantiate(parts[0], Transform(parts[0]).parent);
        }
        return grown;
    }

    private static Transform Transform(Object part)
    {
        return part is GameObject go ? go.transform : ((Component)part).transform;
    }

    internal static void RoleInfoPrefab()
    {
        var info = Prefab<RoleInfoView>();
        info.SkillIcons = Grow(info.SkillIcons, 6);
        info.MemoryIcons = Grow(info.MemoryIcons, 3);
    }

    [Fact]
    public void TheRoleListShowsThePlayersRoles()
    {
        using (var game = LogIn())
        {
            var list = Open<RoleListView>(game, h => h.OnClickRoleList());
            Assert.Equal("2/2", list.RoleCount.text);
            var cells = Cells<RoleIcon>(game, list.GridListView);
            Assert.Equal(2, cells.Length);
            _out.WriteLine(string.Join(",", cells.Select(c => c.Level.text)));

            RoleInfoPrefab();
            cells[0].OnCellClick();
            Assert.True(game.RunUntil(() => game.View<RoleInfoView>() != null), game.Log);
            var info = game.View<RoleInfoView>();
            _out.WriteLine(info.LevelText.text + " " + info.HpCount.text + " " + info.RoleName.text);
        }
    }

    // Home → role list → the role's info, as the player goes; the list's cells are ordered as the list sorts them.
    private RoleInfoView RoleInfo(Game game, string name)
    {
        var list = Open<RoleListView>(game, h => h.OnClickRoleList());
        var cell = Cells<RoleIcon>(game, list.GridListView).First(c => c.Level.text == name);
        RoleInfoPrefab();
        cell.OnCellClick();
        game.RunUntil(() => game.View<RoleInfoView>() != null);
        Assert.True(game.RunUntil(() => game.View<RoleInfoView>() != null), game.Log);
        return game.View<RoleInfoView>();
    }

    private const string Texts = "[{\"ID\":10200017,\"description\":\"{0} is at the level cap\"},"
        + "{\"ID\":10200018,\"description\":\"{0} cannot evolve\"},{\"ID\":11504001,\"description\":\" evolved\"},"
        + "{\"ID\":10200019,\"description\":\"No break left\"}]";

    [Fact]
    public void StrengtheningARoleSpendsSoulAndRaisesItsLevel()
    {
        using (var game = LogIn())
        {
            var info = RoleInfo(game, "Aria");
            Assert.Equal("1/20", info.LevelText.text);
            info.OnQiangHuaClick();
            Assert.True(game.RunUntil(() => game.View<RoleStrengthenView>() != null), game.Log);
            var view = game.View<RoleStrengthenView>();
            Assert.Equal("2", view.TargetLevelText.text);
            Assert.Equal("1", view.SoulCost.text); // 100 exp to level 2, 100 exp a soul
            Assert.Equal("100", view.SoulHave.text);
            Assert.True(view.ConfirmBtn.enabled);

            view.ConfirmBtn.onClick.AddListener(view.OnClickConfirm); // as the prefab wires the button
            view.ConfirmBtn.onClick.Invoke();
            Assert.True(game.RunUntil(() => game.Requested("Role/Strengthen") && RoleRequest.Infos[2] == "2"), game.Log);
            Assert.Equal(2, UserModel<RoleModel, RoleConfig>.Get("1001").level);
            game.RunUntil(() => false, 5);
            Assert.Equal("3", view.TargetLevelText.text); // the screen stays for the next level
            Assert.Equal("2/20", view.LevelText.text);
        }
    }

    [Fact]
    public void EvolvingARoleAtItsCapRaisesTheCap()
    {
        using (var game = LogIn(Texts))
        {
            var info = RoleInfo(game, "Brio");
            Assert.Equal("20/20", info.LevelText.text);
            info.OnJinHuaClick();
            Assert.True(game.RunUntil(() => game.View<RoleEvolutionView>() != null), game.Log);
            var view = game.View<RoleEvolutionView>();
            Assert.True(view.ConfirmBtn.enabled);

            view.OnClickConfirm();
            Assert.True(game.RunUntil(() => game.View<RoleEvolutionView>() == null), game.Log);
            var brio = UserModel<RoleModel, RoleConfig>.Get("1002");
            Assert.Equal(1, brio.star);
            Assert.Equal(40, brio.max_level); // GameConfigConfig.MaxLvRoleEup[star 1][rarity 2]
            Assert.Equal("40", RoleRequest.Infos[2]);
        }
    }

    private const string TeamTexts = "[{\"ID\":11400001,\"description\":\"Put a role in the team first\"},"
        + "{\"ID\":10200007,\"description\":\"A card in a team cannot be sold\"},{\"ID\":10200013,\"description\":\"Sold\"},"
        + "{\"ID\":10200005,\"description\":\"Choose the cards to sell\"}]";

    private TeamEditView Team(Game game)
    {
        var prefab = Prefab<TeamEditView>();
        prefab.RolePage.Roles = Grow(prefab.RolePage.Roles, 4);
        prefab.TrumpPage.Trumps = Grow(prefab.TrumpPage.Trumps, 10);
        // the page's icons belong to no list: their clicks go up to the screen (SendMessageUpwards)
        foreach (var icon in prefab.RolePage.Roles) icon.tableViewController = null;
        foreach (var icon in prefab.TrumpPage.Trumps) icon.tableViewController = null;
        var select = Prefab<RoleSelectView>();
        select.RoleView.gameObject.name = "HTableView"; // the role row of the prefab, as RoleSelectView reads it
        select.RoleView.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/RoleIcon");
        return Open<TeamEditView>(game, h => h.OnClickBianDui());
    }

    // The team screen's role slot → the role choice → Team/SetTeam; the team's roles and the screen follow.
    private void ChooseRole(Game game, TeamEditView team, int slot, string name)
    {
        team.RolePage.Roles[slot].OnCellClick();
        Assert.True(game.RunUntil(() => game.View<RoleSelectView>() != null), game.Log);
        var select = game.View<RoleSelectView>();
        game.RunUntil(() => false, 40); // the choice slides in (0.3 s) before it takes a click
        // the icon shows its role's picture only: the role it holds is read from it
        var model = typeof(RoleIcon).GetField("_model", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Cells<RoleIcon>(game, select.RoleView).First(c => ((RoleModel)model.GetValue(c)).Config.role_name == name).OnCellClick();
        Assert.True(game.RunUntil(() => game.Requested("Team/SetTeam") && game.View<RoleSelectView>() == null), game.Log);
        game.RunUntil(() => false, 5);
    }

    [Fact]
    public void ARolePutInTheTeamIsSavedAndMarkedAsInTheTeam()
    {
        using (var game = LogIn())
        {
            var team = Team(game);
            Assert.Equal("Aria", team.RolePage.Roles[0].Name.text);
            Assert.True(team.RolePage.Roles[1].Tips.activeSelf);

            ChooseRole(game, team, 1, "Brio");

            Assert.Equal(new[] { "1001", "1002" }, TeamModel.GetTeam(1).teamRoles.Select(r => r.id).ToArray());
            Assert.Equal("Brio", team.RolePage.Roles[1].Name.text);
            Assert.Equal(RoleUseFor.Team, RoleStateHelper.GetState(1002));
        }
    }

    [Fact]
    public void AnEmptyTeamGetsNoCardsAndTheCodesMessage()
    {
        using (var game = LogIn(TeamTexts))
        {
            var team = Team(game);
            ChooseRole(game, team, 0, "Aria"); // choosing the slot's own role takes it out
            Assert.Empty(TeamModel.GetTeam(1).teamRoles);

            team.OnTagChanged(1, null); // the cards tab
            team.OnClickTeamTrumpIcon(team.TrumpPage.Trumps[1]);
            game.RunUntil(() => false, 5);
            Assert.Contains("Put a role in the team first", Game.Tips());
            Assert.Null(game.View<TrumpListView>());
        }
    }

    private TrumpInfoView TrumpInfo(Game game, string name)
    {
        var list = Open<TrumpListView>(game, h => h.OnClickTrump());
        Assert.Equal("3/" + PlayerModel.trump_max, list.LimitCount.text);
        var cells = Cells<TrumpIconNew>(game, list.GridListView);
        Assert.Equal(3, cells.Length);
        var models = list.UpdateList();
        cells.First(c => models[c.Index].Config.trump_name == name).OnCellClick();
        Assert.True(game.RunUntil(() => game.View<TrumpInfoView>() != null), game.Log);
        return game.View<TrumpInfoView>();
    }

    [Fact]
    public void ACardIsSoldFromItsInfo()
    {
        using (var game = LogIn(TeamTexts))
        {
            var info = TrumpInfo(game, "Shield");
            Assert.Equal("Shield", info.Name.text);
            Assert.Equal("300", info.HP.text);
            Assert.False(info.TeamTagGo.activeSelf);

            info.Sell();
            Assert.True(game.RunUntil(() => game.View<TrumpSaleListView>() != null), game.Log);
            game.View<TrumpSaleListView>().OnClickConfirm();
            Assert.True(game.RunUntil(() => game.Requested("Trump/Sell") && game.View<TrumpSaleListView>() == null), game.Log);
            game.RunUntil(() => false, 5);
            Assert.Contains("Sold", Game.Tips());
        }
    }

    [Fact]
    public void ACardInATeamIsNotSold()
    {
        using (var game = LogIn(TeamTexts))
        {
            var info = TrumpInfo(game, "Sword");
            Assert.True(info.TeamTagGo.activeSelf);
            info.Sell();
            game.RunUntil(() => false, 5);
            Assert.Null(game.View<TrumpSaleListView>());
            Assert.Contains("A card in a team cannot be sold", Game.Tips());
            Assert.False(game.Requested("Trump/Sell"));
        }
    }

    [Fact]
    public void StrengtheningPastTheSoulThePlayerHasIsNotOffered()
    {
        using (var game = LogIn())
        {
            var info = RoleInfo(game, "Aria");
            info.OnQiangHuaClick();
            Assert.True(game.RunUntil(() => game.View<RoleStrengthenView>() != null), game.Log);
            var view = game.View<RoleStrengthenView>();
            view.OnMaxClick();
            Assert.Equal("20", view.TargetLevelText.text); // the cap of a rarity 3 role before evolving
            Assert.Equal("190", view.SoulCost.text);       // 100 + 200 + ... + 1900 exp, 100 exp a soul
            Assert.False(view.ConfirmBtn.enabled);         // the player holds 100
            view.OnSubClick();
            Assert.Equal("19", view.TargetLevelText.text);
            Assert.Equal("171", view.SoulCost.text);
            Assert.False(view.ConfirmBtn.enabled);
        }
    }

    // The level cap comes from GameConfigConfig.MaxLvRoleEup[star][rarity - 1]: Brio (rarity 2) stands at 20 of 20;
    // a role with no evolution row cannot evolve, one with no break (role_bup 0) cannot break.
    [Fact]
    public void ARoleAtItsLevelCapIsNotStrengthenedAndOneWithoutEvolutionOrBreakDoesNeither()
    {
        using (var game = LogIn(Texts))
        {
            var info = RoleInfo(game, "Brio");
            Assert.Equal("20/20", info.LevelText.text);
            info.OnQiangHuaClick();
            game.RunUntil(() => false, 5);
            Assert.Null(game.View<RoleStrengthenView>());
            Assert.Contains("Brio is at the level cap", Game.Tips());

            info.ShowNextRole();
            Assert.Equal("1/20", info.LevelText.text);
            info.OnJinHuaClick();
            game.RunUntil(() => false, 5);
            Assert.Null(game.View<RoleEvolutionView>());
            Assert.Contains("Aria cannot evolve", Game.Tips());
            info.OnClickBrokeThrough(); // role_bup 0: no break
            game.RunUntil(() => false, 5);
            Assert.Null(game.View<RoleBreakView>());
            Assert.Contains("No break left", Game.Tips());
        }
    }

    private const string NewRole = "[{\"role_id\":1003,\"role_name\":\"Cleo\",\"rarity\":3,\"element\":1,\"role_nature\":1,"
        + "\"skin_default\":1001,\"attack\":90,\"hp\":400,\"speed\":60,\"DefaultSkillId\":[3001],\"SkillIds\":[3001,1],\"role_bup\":0,\"gallery_id\":1},"
        + "{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"skin_default\":1001,\"SkillIds\":[3001,1]},"
        + "{\"role_id\":1002,\"role_name\":\"Brio\",\"rarity\":2,\"skin_default\":1002,\"SkillIds\":[3001,1]}]";
    private const string RoleGot = "[{\"role_id\":1003,\"level\":1,\"star\":0,\"skin_id\":1001,\"skins\":[1001]}]";

    // A role that an answer brings while no draw runs: MainScene hears the model's add and shows it in RoleGetView;
    // a click past the last new role closes it.
    [Fact]
    public void ANewRoleShowsInRoleGetView()
    {
        using (var game = LogIn("[{\"ID\":10200190,\"description\":\" joins you\"}]", "role", NewRole, "role_chara_gallery", "[{\"role_id\":1003,\"voice1\":\"get\"}]"))
        {
            LotteryRequest.isLottery = false; // a new run has drawn nothing yet
            UserModel<RoleModel, RoleConfig>.UpdateFromJsonList(LitJson.JsonMapper.ToObject(RoleGot), "role_id");
            Assert.True(game.RunUntil(() => game.View<RoleGetView>() != null), game.Log);
            var view = game.View<RoleGetView>();
            game.RunUntil(() => false, 300);
            Assert.True(view.TipGo.activeSelf, game.Log); // after the glow (2.5 s)
            Assert.StartsWith("Cleo", view.RoleTip.text);
            Assert.Contains("joins you", view.RoleTip.text);

            view.OnScreenClick();
            Assert.True(game.RunUntil(() => game.View<RoleGetView>() == null), game.Log);
            Assert.Empty(RoleModel.modelsAdd);
        }
    }

    // A draw shows its new roles itself: RoleGetView stays shut.
    [Fact]
    public void ARoleGotInADrawIsNotShownInRoleGetView()
    {
        using (var game = LogIn(null, "role", NewRole))
        {
            LotteryRequest.isLottery = true;
            UserModel<RoleModel, RoleConfig>.UpdateFromJsonList(LitJson.JsonMapper.ToObject(RoleGot), "role_id");
            game.RunUntil(() => false, 20);
            Assert.Null(game.View<RoleGetView>());
        }
    }

    // Aria holds her own skin, 1003 (worn only once evolved: EvoType [1]) and 1004.
    private const string Skins = "[{\"skin_id\":1001,\"name\":\"Aria\",\"EvoType\":[0,1],\"resource_id\":1,\"role_id\":1001},"
        + "{\"skin_id\":1003,\"name\":\"Bride\",\"EvoType\":[1],\"resource_id\":1,\"role_id\":1001},"
        + "{\"skin_id\":1004,\"name\":\"Summer\",\"EvoType\":[0,1],\"resource_id\":1,\"role_id\":1001},"
        + "{\"skin_id\":1002,\"name\":\"Brio\",\"EvoType\":[0,1],\"resource_id\":1,\"role_id\":1002}]";

    private static string Sent(Game game, string route)
    {
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == route).Value;
    }

    // The role's info → its skins (SkinListView); a skin worn only after evolving gives the code's message, and once
    // she has evolved it shows at its own star, not at the star tab open before; another is picked and worn through
    // Role/SetSkin, and the list closes on the answer.
    [Fact]
    public void ASkinIsPickedAndWornFromTheRolesInfo()
    {
        using (var game = LogIn("[{\"ID\":89,\"description\":\"Evolve first\"}]", "skin", Skins))
        {
            var info = RoleInfo(game, "Aria");
            var prefab = Prefab<SkinListView>();
            prefab.Header.OnTabChange.AddListener(prefab.OnTabChanged); // as the prefab wires its tabs
            info.OnWaiGuanClick();
            Assert.True(game.RunUntil(() => game.View<SkinListView>() != null), game.Log);
            var view = game.View<SkinListView>();
            var cells = Cells<SkinListIcon>(game, view.Grid);
            Assert.Equal(new[] { "Aria", "Bride", "Summer" }, cells.Select(c => c.Name.text).ToArray());

            cells[1].OnCellClick();
            game.RunUntil(() => false, 5);
            Assert.Contains("Evolve first", Game.Tips());

            // the role's art in the game's sprite list (its atlas the engine stand-in loads as a blank UIAtlas)
            SpriteList(game, "Character/character_1001\tUIAtlas\tcharacter_1001\nCharacter/character_1001_2\tUIAtlas\tcharacter_1001_2\n");
            UserModel<RoleModel, RoleConfig>.Get("1001").star = 1;
            cells[1].OnCellClick();
            Assert.Equal("character_1001_2", view.RoleImage.spriteInfo._spriteName);
            cells[2].OnCellClick();
            view.OnSetRoleSkin();
            Assert.True(game.RunUntil(() => game.Requested("Role/SetSkin") && game.View<SkinListView>() == null), game.Log);
            Assert.Contains("skin_id=1004", Sent(game, "Role/SetSkin"));
            Assert.Equal(1004, UserModel<RoleModel, RoleConfig>.Get("1001").skin.skin_id);
        }
    }

    // Brio may break once (role_bup 1): its row's cost and rises.
    private static readonly string[] Breakable = { "role", System.IO.File.ReadAllText(System.IO.Path.Combine(Game.RepoRoot,
        "002_Assets", "Resources", "Config", "role.json")).Replace("\"role_bup\":0,\"gallery_id\":2", "\"role_bup\":1,\"gallery_id\":2"),
        "role_bup", "[{\"id\":1,\"star\":0,\"role_id\":1002,\"Cost\":[{\"type\":\"gold\",\"id\":0,\"num\":100}],\"attack_up\":5,\"hp_up\":20,\"speed_up\":1}]" };

    // The role's info → its break (RoleBreakView): the rises of role_bup's row, Role/Broke, and the screen closes when
    // no break is left.
    [Fact]
    public void ARoleIsBrokenThroughFromItsInfo()
    {
        using (var game = LogIn(null, Breakable))
        {
            var info = RoleInfo(game, "Brio");
            info.OnClickBrokeThrough();
            Assert.True(game.RunUntil(() => game.View<RoleBreakView>() != null), game.Log);
            var view = game.View<RoleBreakView>();
            Assert.Equal("0/1", view.BrokeText.text);
            Assert.Equal("+20", view.HpUp.text);
            Assert.True(view.ConfirmBtn.enabled);

            view.OnClickConfirm();
            Assert.True(game.RunUntil(() => game.Requested("Role/Broke") && game.View<RoleBreakView>() == null), game.Log);
            Assert.Contains("role_id=1002", Sent(game, "Role/Broke"));
            Assert.Equal(1, UserModel<RoleModel, RoleConfig>.Get("1002").broke);
        }
    }

    // The role's info → its gifts (RoleFeedView): the player's gift goes to the role through Role/TakeItem and the
    // love it gains is told; the gift's cell shows how the role took it (FeedRecordModel, feed_0 before any record).
    [Fact]
    public void AGiftIsGivenToARoleFromItsInfo()
    {
        using (var game = LogIn("[{\"ID\":11504003,\"description\":\"'s love\"}]"))
        {
            // the feed record icons of the game's sprite list, as a build ships them
            SpriteList(game, "Other/feed_0\tother\tfeed_0\nOther/feed_1\tother\tfeed_1\n");
            var info = RoleInfo(game, "Aria");
            var prefab = Prefab<RoleFeedView>();
            prefab.Table = Game.List<GridListController>(prefab, "Prefabs/Cell/ItemIconNew", new Vector2(800, 800)); // the prefab's grid
            info.OnSongLiClick();
            Assert.True(game.RunUntil(() => game.View<RoleFeedView>() != null), game.Log);
            var view = game.View<RoleFeedView>();
            var cells = Cells<ItemIconNew>(game, view.Table);
            Assert.Single(cells);
            Assert.Equal("feed_0", cells[0].Element.spriteInfo._spriteName);

            cells[0].OnCellClick();
            Assert.True(game.RunUntil(() => game.Requested("Role/TakeItem")), game.Log);
            game.RunUntil(() => false, 5);
            Assert.Contains("item_id=811", Sent(game, "Role/TakeItem"));
            Assert.Equal(15, UserModel<RoleModel, RoleConfig>.Get("1001").love);
            Assert.Contains("Aria's love 10→15", Game.Tips());
            var cell = view.Table.GetUsedCells().Cast<ItemIconNew>().Single(); // the answer's feel 1: favoured
            Assert.True(cell.Element.gameObject.activeSelf);
            Assert.Equal("feed_1", cell.Element.spriteInfo._spriteName);

            // an empty answer (data []) still tells the gift
            System.IO.File.WriteAllText(System.IO.Path.Combine(game.Server.DataFolder, "Role", "TakeItem.json"), "{\"code\":0,\"msg\":\"\",\"data\":[]}");
            cell.OnCellClick();
            Assert.True(game.RunUntil(() => Game.Tips().Contains("Aria's love 15→15")), game.Log);
        }
    }

    // The card's info → its break (TrumpBreakView), on the shipped tables: Shield breaks twice (trump.json), its first step
    // (trump_bup.json) adds 30 hp for 10 soul; the other Shield is the material, the player confirms, Trump/Evolution
    // is asked with both cards and the card comes back a star higher, its material gone.
    [Fact]
    public void ACardIsBrokenWithACardOfItsKind()
    {
        using (var game = LogIn())
        {
            var info = TrumpInfo(game, "Shield");
            var prefab = Prefab<TrumpBreakView>();
            prefab.Grid = Game.List<GridListController>(prefab, "Prefabs/Cell/TrumpIconNew", new Vector2(800, 800)); // the prefab's grid
            info.Evolution();
            Assert.True(game.RunUntil(() => game.View<TrumpBreakView>() != null), game.Log);
            var view = game.View<TrumpBreakView>();
            Assert.Equal("2", view.BreakTimes.text);
            Assert.Equal("300", view.CurHp.text);
            Assert.Equal("330", view.NextHp.text);
            Assert.Equal("10", view.CostCount.text);
            var cells = Cells<TrumpIconNew>(game, view.Grid);
            Assert.Single(cells); // the other Shield
            Assert.False(view.GrayBtn.enabled);

            cells[0].OnCellClick();
            Assert.True(view.GrayBtn.enabled);
            view.OnClickConfirm();
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
            game.View<AlertView>().OnClickOk();
            Assert.True(game.RunUntil(() => game.View<TrumpBreakResultView>() != null), game.Log);
            Assert.Contains("trump_uuid=t3&merge_trump_uuid=t2", Sent(game, "Trump/Evolution")); // the newest first
            Assert.Equal(1, TrumpModel.Get("t3").star);
            Assert.Null(TrumpModel.Get("t2"));
        }
    }

    // The warehouse's cards tab: its page as the warehouse prefab holds it, with its cells.
    private static WareHouseTrumpPage CardsPage(WareHouseListView house)
    {
        var page = Object.Instantiate(Resources.Load<GameObject>("Prefabs/View/WareHouseTrumpPage"), house.transform).GetComponent<WareHouseTrumpPage>();
        page.GridListView.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/TrumpIconNew");
        house.OnTabChanged(6, page.gameObject);
        return page;
    }

    // Home → the warehouse (WareHouseListView): the gifts tab lists the player's gift; the cards tab's page
    // (WareHouseTrumpPage) sells a batch: Shield t2 is picked, TrumpBatchView shows it and the gold it brings,
    // Trump/Sell is asked and the card leaves the page.
    [Fact]
    public void CardsAreSoldInABatchFromTheWarehouse()
    {
        using (var game = LogIn(TeamTexts))
        {
            var house = Open<WareHouseListView>(game, h => h.OnClickWareHouse());
            house.OnTabChanged(1, null); // the gifts tab
            Assert.Single(Cells<ItemIconNew>(game, house.GridListView));

            var page = CardsPage(house);
            Assert.Equal("3/" + PlayerModel.trump_max, page.LimitCount.text);
            page.OnClickBatchSell();
            var models = (System.Collections.Generic.List<TrumpModel>)typeof(WareHouseTrumpPage)
                .GetField("_models", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
            Cells<TrumpIconNew>(game, page.GridListView).First(c => models[c.Index].id == "t2").OnCellClick();
            Assert.Equal("1/3", page.SelectCount.text);
            page.OnOkClick();
            Assert.True(game.RunUntil(() => game.View<TrumpBatchView>() != null), game.Log);
            var batch = game.View<TrumpBatchView>();
            Assert.Equal("Gold x200", Cells<GetIcon>(game, batch.GetPage.Gird).Single().TipText.text); // TrumpSellGold of rarity 2

            batch.OnClickConfirm();
            Assert.True(game.RunUntil(() => game.Requested("Trump/Sell") && game.View<TrumpBatchView>() == null), game.Log);
            Assert.Contains("t2", Sent(game, "Trump/Sell"));
            Assert.Null(TrumpModel.Get("t2"));
            Assert.Equal("2/" + PlayerModel.trump_max, page.LimitCount.text);
        }
    }

    // The cards page's sort: the order the player confirms in SortView shows on the page at once.
    [Fact]
    public void TheWarehouseCardsShowTheSortThePlayerConfirms()
    {
        using (var game = LogIn())
        {
            var page = CardsPage(Open<WareHouseListView>(game, h => h.OnClickWareHouse()));
            Assert.Equal("Time got↓", page.SortText.text);
            page.Sort();
            Assert.True(game.RunUntil(() => game.View<SortView>() != null), game.Log);
            game.View<SortView>().OnClickTab1(2, null); // Rarity
            game.View<SortView>().OnConfirm();
            Assert.True(game.RunUntil(() => game.View<SortView>() == null), game.Log);
            Assert.Equal("Rarity↓", page.SortText.text);
        }
    }

    // A home button's UnlockEffect (the home prefab carries it): an open module plays its unlock effect once and no
    // more the next time; a locked one shows its lock.
    [Fact]
    public void AnOpenModulePlaysItsUnlockEffectOnceAndALockedOneShowsItsLock()
    {
        using (var game = LogIn(null, "open_module", "[{\"id\":1,\"module\":\"StoreMainView\",\"Condition\":[{\"type\":\"UserLv\",\"values\":[1]}]},"
            + "{\"id\":2,\"module\":\"CookingView\",\"Condition\":[{\"type\":\"UserLv\",\"values\":[5]}]}]"))
        {
            UnlockEffect Button(UnlockEffect.UnlockModule module)
            {
                var go = new GameObject("Button");
                go.SetActive(false);
                go.transform.SetParent(game.View<HomeView>().transform, false);
                var effect = go.AddComponent<UnlockEffect>();
                effect.lockObj = new GameObject("Lock");
                effect.effectObj = new GameObject("Effect");
                effect.moduleName = module;
                go.SetActive(true);
                return effect;
            }
            var store = Button(UnlockEffect.UnlockModule.StoreMainView);
            Assert.True(store.effectObj.activeSelf);
            Assert.False(store.lockObj.activeSelf);
            Assert.True(game.RunUntil(() => !store.effectObj.activeSelf), game.Log); // after 1.5 s
            Assert.False(Button(UnlockEffect.UnlockModule.StoreMainView).effectObj.activeSelf);

            var cooking = Button(UnlockEffect.UnlockModule.CookingView); // level 5 needed
            Assert.True(cooking.lockObj.activeSelf);
            Assert.False(cooking.effectObj.activeSelf);
        }
    }

    // The warehouse's batch sale asks for no sale without a card chosen, and a card in a team is not chosen.
    [Fact]
    public void ABatchSaleNeedsACardAndTakesNoneFromATeam()
    {
        using (var game = LogIn(TeamTexts))
        {
            var house = Open<WareHouseListView>(game, h => h.OnClickWareHouse());
            var page = CardsPage(house);
            page.OnClickBatchSell();
            page.OnOkClick();
            game.RunUntil(() => false, 5);
            Assert.Contains("Choose the cards to sell", Game.Tips());
            Assert.Null(game.View<TrumpBatchView>());

            var models = (System.Collections.Generic.List<TrumpModel>)typeof(WareHouseTrumpPage)
                .GetField("_models", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
            Cells<TrumpIconNew>(game, page.GridListView).First(c => models[c.Index].id == "t1").OnCellClick(); // Sword, in team 1
            game.RunUntil(() => false, 5);
            Assert.Contains("A card in a team cannot be sold", Game.Tips());
            Assert.Equal("0/3", page.SelectCount.text);
        }
    }

    // A card the player locked is not used up to break another: the code's message, no confirmation, no request.
    [Fact]
    public void ALockedCardIsNotUsedToBreakAnother()
    {
        using (var game = LogIn("[{\"ID\":10200111,\"description\":\"A locked card cannot be used\"}]"))
        {
            var info = TrumpInfo(game, "Shield"); // t3
            info.Lock();
            Assert.True(game.RunUntil(() => game.Requested("Trump/SetLock") && TrumpModel.Get("t3").is_lock), game.Log);
            info.OnRightClick(); // t2
            var prefab = Prefab<TrumpBreakView>();
            prefab.Grid = Game.List<GridListController>(prefab, "Prefabs/Cell/TrumpIconNew", new Vector2(800, 800));
            info.Evolution();
            Assert.True(game.RunUntil(() => game.View<TrumpBreakView>() != null), game.Log);
            var view = game.View<TrumpBreakView>();
            Cells<TrumpIconNew>(game, view.Grid).Single().OnCellClick(); // t3, locked
            view.OnClickConfirm();
            game.RunUntil(() => false, 5);
            Assert.Contains("A locked card cannot be used", Game.Tips());
            Assert.Null(game.View<AlertView>());
            Assert.False(game.Requested("Trump/Evolution"));
        }
    }

    // The warehouse's items page (WareHouseItemPage, a tab's page as the cards page is) lists the items of the kind
    // its tags choose: the gift under the cost tag, nothing under evolution.
    [Fact]
    public void TheWarehousesItemPageListsItemsByKind()
    {
        using (var game = LogIn())
        {
            var house = Open<WareHouseListView>(game, h => h.OnClickWareHouse());
            var page = Object.Instantiate(Resources.Load<GameObject>("Prefabs/View/WareHouseItemPage"), house.transform).GetComponent<WareHouseItemPage>();
            page.Table = Game.List<GridListController>(page, "Prefabs/Cell/ItemIcon", new Vector2(800, 800)); // the page's grid
            house.OnTabChanged(7, page.gameObject);
            page.OnClickTypeTag(1, null); // ItemModelType.Cost: item_type 2
            Assert.Single(Cells<ItemIcon>(game, page.Table));
            page.OnClickTypeTag(2, null); // ItemModelType.Evo: item_type 3
            Assert.Empty(Cells<ItemIcon>(game, page.Table));
        }
    }

    // A role's answer that carries her skins again (Role/Strengthen's user_role): her skin list shows each once.
    [Fact]
    public void ARolesAnswerLeavesEachSkinInHerListOnce()
    {
        using (var game = LogIn(null, "skin", Skins))
        {
            System.IO.File.WriteAllText(System.IO.Path.Combine(game.Server.DataFolder, "Role", "Strengthen.json"),
                "{\"code\":0,\"msg\":\"\",\"data\":{\"success\":1,\"user_role\":{\"1001\":{\"level\":2,\"skins\":[1001,1003,1004]}}}}");
            var info = RoleInfo(game, "Aria");
            RoleRequest.RoleStrength(UserModel<RoleModel, RoleConfig>.Get("1001"), 1, 100);
            Assert.True(game.RunUntil(() => UserModel<RoleModel, RoleConfig>.Get("1001").level == 2), game.Log);
            info.OnWaiGuanClick();
            Assert.True(game.RunUntil(() => game.View<SkinListView>() != null), game.Log);
            var cells = Cells<SkinListIcon>(game, game.View<SkinListView>().Grid);
            Assert.Equal(new[] { "Aria", "Bride", "Summer" }, cells.Select(c => c.Name.text).ToArray());
        }
    }
}
