/*
 * Tests of the town, each run against one of the Game harness's town data sets. Most enter through
 * EnterTown: log in, dress the prefab assets with the parts the views need, press the town button
 * and wait for tiles. Tables are overridden with game.Table before login, and a route's answer is
 * replaced by a JSON file written into the server folder when a test needs a different reply.
 * Tests act through the views' click handlers or TilemapInterface.I, then check the requests in
 * Game.Server.Requests and the models and views, with game.Log as the failure message.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// The town: HomeView's town button (VELDEBEXTownHelper.JumpToTown) asks Town/GetTown and opens TownView,
// whose TileManager lays out the map (Config/veldebex_map.json) and puts up the player's buildings (user_build).
// Then: buildings selected, moved, built, levelled up and removed (BuildMenus), the workshop's merges, the merchant,
// gathering, prosperity and building-event ranks, the town's level and name, its roles, and the island editor.
public class TownTests
{
    // What only the real prefabs hold, set on the prefab assets before the town loads them: the map object carries
    // its tile layers (floors 0-5, road 6, building 7), its TileManager and its TilemapTouch (with its camera);
    // a building has its two highlight sprites and its level-up frame's four corner roots.
    internal static void DressPrefabs()
    {
        // The changes are made on the loaded TownView prefab asset, so the instance the town
        // button opens is built with them; EnterTown calls this after login and before that
        // button.
        var town = Resources.Load<GameObject>("Prefabs/View/TownView").GetComponent<TownView>();
        var ti = town.Tilemap;
        var layers = ti.TilemapLayers;
        var map = layers.gameObject;
        // Layers are added until there are eight, each named by its index and parented to the map:
        // a prefab holding three gets Layer3 to Layer7, and one holding eight or more gets none.
        while (layers.Layers.Count < 8)
        {
            var go = new GameObject("Layer" + layers.Layers.Count);
            go.transform.SetParent(map.transform, false);
            layers.Layers.Add(go.AddComponent<Tilemap>());
        }
        // Any TileManager or TilemapTouch away from the map object is removed at once, so the
        // single one on the map, found or added next, is the one both the interface and the layers
        // point to.
        foreach (var stray in town.GetComponentsInChildren<TileManager>(true).Where(m => m.gameObject != map)) Object.DestroyImmediate(stray);
        foreach (var stray in town.GetComponentsInChildren<TilemapTouch>(true).Where(m => m.gameObject != map)) Object.DestroyImmediate(stray);
        ti.TileManager = layers.Manager = map.GetComponent<TileManager>() ?? map.AddComponent<TileManager>();
        ti.TilemapTouch = layers.Touch = map.GetComponent<TilemapTouch>() ?? map.AddComponent<TilemapTouch>();
        // A Camera is added to the map object only when TilemapTouch has none.
        if (ti.TilemapTouch.Camera == null) ti.TilemapTouch.Camera = map.AddComponent<Camera>();
        // what the town sets while it runs is empty in the prefab: no selected building, no roles yet
        foreach (var stray in town.GetComponentsInChildren<BuildingUnit>(true)) Object.DestroyImmediate(stray.gameObject);
        foreach (var stray in town.GetComponentsInChildren<RoleUnit>(true)) Object.DestroyImmediate(stray.gameObject);
        // Clearing these on the prefab makes a new town start with no selected building and an
        // empty AllRoles.
        ti.SelectBuilding = null;
        ti.AllRoles.Clear();
        // Only the BuildMenus held by the interface stays. Its nine roots, Root0 to Root8, are new
        // children; the tests check Roots[0] for an upgrading building and Roots[1] for a function
        // building.
        foreach (var stray in town.GetComponentsInChildren<BuildMenus>(true).Where(m => m != ti.BuildMenus)) Object.DestroyImmediate(stray.gameObject);
        ti.BuildMenus.Roots = Enumerable.Range(0, 9).Select(i => Part<Transform>(ti.BuildMenus, "Root" + i).gameObject).ToArray();

        // the design menus' pages of five tile buttons
        var design = ti.TilemapDesignMenus;
        // The design menus get a new PageViewController on an inactive object. Its Content holds
        // one TownDesignCell of five buttons, each with a Build and a Mask image, and that cell is
        // the PagePrefab.
        var pageObject = new GameObject("Page");
        pageObject.SetActive(false); // wired before its Awake, as a loaded prefab is
        pageObject.transform.SetParent(design.transform, false);
        var page = pageObject.AddComponent<PageViewController>();
        page.Content = Part<RectTransform>(page, "Content").gameObject;
        var cell = Part<TownDesignCell>(page.Content.transform, "DesignCell");
        cell.Btns = Enumerable.Range(0, 5).Select(i => Part<VELDEBEXButton>(cell, "Btn" + i)).ToList();
        cell.Builds = Enumerable.Range(0, 5).Select(i => Part<UIImage>(cell.Btns[i], "Build")).ToList();
        cell.Masks = Enumerable.Range(0, 5).Select(i => Part<UIImage>(cell.Btns[i], "Mask")).ToList();
        page.PagePrefab = cell.gameObject;
        // OnPageChengeComplete gets an empty event so that it is not null; OnPageChange is wired
        // only by the floor and road tests.
        page.OnPageChengeComplete = new UnityEngine.Events.UnityEvent();
        // A page the prefab already held is destroyed and replaced, and the object is activated
        // last so that the page's Awake finds everything set.
        if (design.Page != null) Object.DestroyImmediate(design.Page.gameObject);
        design.Page = page;
        pageObject.SetActive(true);

        var unit = Resources.Load<GameObject>("Prefabs/Town/BuildingUnit").GetComponent<BuildingUnit>();
        unit.Highlights = new[] { Part<UISpriteRenderer>(unit, "Highlight0"), Part<UISpriteRenderer>(unit, "Highlight1") };
        // the 3x3 tile highlights under the building ("x,y") and its sort size
        for (int i = 0; i < 9; i++) Part<UISpriteRenderer>(unit.TileHighlights, i / 3 + "," + i % 3);
        // SortSize is added only when the prefab lacks one.
        if (unit.GetComponent<SortSize>() == null) unit.gameObject.AddComponent<SortSize>();
        unit.BubbleIcons = Enumerable.Range(0, 3).Select(i => Part<UISpriteRenderer>(unit.Bubble.transform, "BubbleIcon" + i)).ToArray(); // little, half, full
        unit.BubbleSlider.Bar.sprite = Resources.Load<Sprite>("Textures/Town/bubble_bar"); // its bar's art
        // the farm's art (Prefabs/Town/Buildings/<fg>) carries its BuildingIcon with the touch area
        var art = Resources.Load<GameObject>("Prefabs/Town/Buildings/build_121001");
        // The farm art keeps any BuildingIcon and parts it already has, and ?? fills only the
        // missing ones; the touch area gets the BuildingTouch that Touch calls.
        var icon = art.GetComponent<BuildingIcon>() ?? art.AddComponent<BuildingIcon>();
        icon.TouchRect = icon.TouchRect ?? Part<RectTransform>(icon, "Touch");
        icon.OutsideRect = icon.OutsideRect ?? Part<RectTransform>(icon, "Outside");
        icon.Images = icon.Images ?? Part<Transform>(icon, "Images");
        if (icon.TouchRect.GetComponent<BuildingTouch>() == null) icon.TouchRect.gameObject.AddComponent<BuildingTouch>();
        // The level-up frame's four corner roots are new children, Root0 to Root3.
        unit.LvUp.Roots = Enumerable.Range(0, 4).Select(i => Part<Transform>(unit.LvUp, "Root" + i).gameObject).ToArray();
    }

    private static T Part<T>(Component owner, string name) where T : Component
    {
        // Makes a child named name under owner without keeping world position, then tries
        // GetComponent first, because every new object already has a Transform, and AddComponent
        // otherwise.
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    private static bool Run(Game game, System.Func<bool> condition, int frames = 300)
    {
        // Runs frames until the condition holds, up to 300 by default; tests either assert on the
        // result or pass () => false just to let frames go by.
        return game.RunUntil(condition, frames);
    }

    private static void EnterTown(Game game)
    {
        // The prefabs are dressed after login but before the town button, so the town is built
        // from them. After TileManager has tiles, five more frames run with a condition that never
        // holds.
        game.LogIn();
        DressPrefabs();
        game.View<HomeView>().OnClickVELDEBEX();
        Assert.True(Run(game, () => game.View<TownView>() != null && TilemapInterface.I.TileManager.AllTiles.Count > 0), game.Log);
        Run(game, () => false, 5);
    }

    [Fact]
    public void TheTownButtonOpensThePlayersTownOnItsMap()
    {
        using (var game = new Game("town"))
        {
            EnterTown(game);

            // The town button asked Town/GetTown, and its answer names the town and marks it as
            // the player's own.
            Assert.True(game.Requested("Town/GetTown"));
            Assert.Equal("Town", TownModel.User.town_name);
            Assert.Equal(VELDEBEXTownType.Self, TownModel.User.TownType);
            // the map's 6x6 open tiles (Config/veldebex_map.json) are laid as mud land, free to build on
            var tiles = TilemapInterface.I.TileManager;
            Assert.Equal(36, tiles.AllTiles.Values.Count(t => t.Enabled));
            // (4,4) lies in the open area and is free, while (9,9) lies outside it, so nothing can
            // be built there.
            Assert.True(tiles.Get(4, 4).IsOpen);
            Assert.True(tiles.Get(4, 4).CanBuild());
            Assert.False(tiles.Get(9, 9).CanBuild());
            // the player's farm from user_build
            var farm = BuildingModel.Get("b1");
            Assert.Equal("Farm", farm.Config.build_name);
            // The farm at (1,1) with a 2 by 2 space covers (1,1) to (2,2), which is why (2,2) is
            // taken in the next test.
            Assert.Equal(new Vector3Int(1, 1, 0), farm.Pos);
            Assert.Equal(new Vector2Int(2, 2), farm.Space);
        }
    }
    // a touch on a building's art, as the event system hands it to its touch area
    private static void Touch(BuildingUnit unit)
    {
        // Calls the touch area's pointer down and then pointer up with null event data, the order
        // a tap arrives in.
        var touch = unit.Image.TouchRect.GetComponent<BuildingTouch>();
        touch.OnPointerDown(null);
        touch.OnPointerUp(null);
    }

    [Fact]
    public void TouchingAFarmSelectsItAndMovingItSendsItsNewPlace()
    {
        using (var game = new Game("town"))
        {
            EnterTown(game);
            // the farm from user_build stands on the map at its tiles
            var farm = TilemapInterface.I.GetBuilding("b1");
            Assert.Same(farm, TilemapInterface.I.TileManager.Get(1, 1).Build.Building);
            Assert.False(TilemapInterface.I.TileManager.Get(2, 2).CanBuild());

            // The touch selects the farm and opens BuildMenus with its name and the function
            // building's root.
            Touch(farm);
            var menus = TilemapInterface.I.BuildMenus;
            Assert.True(menus.gameObject.activeSelf);
            Assert.Equal("Farm", menus.Name.text);
            Assert.True(menus.Roots[1].activeSelf); // a function building's menu

            // OnMoveClick lifts the farm off its tiles, so (2,2) is free while it moves;
            // OnBuildMoved sets the new place and OnOkClick sends it.
            menus.OnMoveClick();
            Assert.True(TilemapInterface.I.BuildingMoving);
            Assert.True(TilemapInterface.I.TileManager.Get(2, 2).CanBuild()); // lifted off its tiles
            farm.OnBuildMoved(new Vector3Int(4, 3, 0));
            menus.OnOkClick();
            // The model's x turning to 4 shows the answer was applied; the unescaped Town/Design
            // body lists b1 starting with 4 and 3.
            Assert.True(Run(game, () => farm.Model.Pos.x == 4), game.Log);

            Assert.Equal(3, farm.Model.Pos.y);
            Assert.Contains("\"b1\":[4,3,", System.Uri.UnescapeDataString(game.Server.Requests.Last(r => r.Key == "Town/Design").Value));
            // the answer closes the menus and sets the farm down on its new tiles
            Assert.True(Run(game, () => !menus.gameObject.activeSelf), game.Log);
            Assert.False(TilemapInterface.I.BuildingMoving);
            // Afterwards (4,3) holds the farm and (2,2) is free again, so the old tiles were
            // released.
            Assert.Same(farm, TilemapInterface.I.TileManager.Get(4, 3).Build.Building);
            Assert.True(TilemapInterface.I.TileManager.Get(2, 2).CanBuild());
        }
    }

    // the building list as its prefab holds it: a vertical list of BuildingListCells
    private static BuildingView OpenBuildingList(Game game)
    {
        // Waits for the view the caller opened and gives the cell prefab three cost slots before
        // any cell is made from it. It then replaces Grid with an 800 by 1000 vertical list,
        // selects tab 0 by hand, and returns once a Farm cell shows.
        Assert.True(Run(game, () => game.View<BuildingView>() != null), game.Log);
        var view = game.View<BuildingView>();
        var prefab = Resources.Load<GameObject>("Prefabs/Cell/BuildingListCell").GetComponent<BuildingListCell>();
        prefab.CostIcons = Enumerable.Range(0, 3).Select(i => Part<UIImage>(prefab, "CostIcon" + i)).ToArray(); // its three cost slots
        prefab.CostValues = Enumerable.Range(0, 3).Select(i => Part<UIText>(prefab, "CostValue" + i)).ToArray();
        view.Grid = Game.List<VListController>(view, "Prefabs/Cell/BuildingListCell", new Vector2(800, 1000));
        view.OnTabChanged(0, null); // the function tab that JumpTab chose
        Assert.True(Run(game, () => view.GetComponentsInChildren<BuildingListCell>().Any(c => c.Name.text == "Farm")), game.Log);
        return view;
    }

    [Fact]
    public void ABuildingNotYetBuiltIsChosenFromTheListAndPlacedOnTheMap()
    {
        using (var game = new Game("town-build"))
        {
            EnterTown(game);
            // a farm's source (no farm yet): the town's building list on the farm's tab
            VELDEBEXTownHelper.JumpSourceBuilding(121001);
            var cell = OpenBuildingList(game).GetComponentsInChildren<BuildingListCell>().Single(c => c.Name.text == "Farm");
            Assert.Equal("Farm", cell.Name.text);
            Assert.Equal("100", cell.CostValues[0].text); // build cost of level 0 (building_lvup)
            Assert.True(cell.BtnEnter.gameObject.activeSelf);
            // The preview is opened and closed first; it carries the farm's name and closes again.
            cell.OnInfoClick(); // the farm's preview
            Assert.True(Run(game, () => game.View<BuildingPreView>() != null), game.Log);
            Assert.Equal("Farm", game.View<BuildingPreView>().BuildName.text);
            game.View<BuildingPreView>().OnCloseClick();
            Assert.True(Run(game, () => game.View<BuildingPreView>() == null), game.Log);

            // OnEnterClick puts a new unit on the map, with no model yet, and starts moving it;
            // the model only comes with Town/Build's answer after OnOkClick at (3,2).
            cell.OnEnterClick();
            var unit = TilemapInterface.I.SelectBuilding;
            Assert.NotNull(unit);
            Assert.Null(unit.Model);
            Assert.True(TilemapInterface.I.BuildingMoving);
            unit.OnBuildMoved(new Vector3Int(3, 2, 0));
            TilemapInterface.I.BuildMenus.OnOkClick();
            Assert.True(Run(game, () => unit.Model != null), game.Log);
            var sent = System.Uri.UnescapeDataString(game.Server.Requests.Last(r => r.Key == "Town/Build").Value);
            Assert.Contains("build_id=121001", sent);
            Assert.Contains("x=3", sent);
            Assert.Contains("y=2", sent);
            // The answer's uuid b2 registers the same unit in the interface and on tile (3,2), and
            // moving ends.
            Assert.Same(unit, TilemapInterface.I.GetBuilding("b2"));
            Assert.Same(unit, TilemapInterface.I.TileManager.Get(3, 2).Build.Building);
            Assert.False(TilemapInterface.I.BuildingMoving);
        }
    }

    [Fact]
    public void TooLittleGoldHidesTheBuildButtonAndABlockedPlaceIsRefused()
    {
        using (var game = new Game("town-build"))
        {
            // the farm's level 0 costs more gold than the player's 1000; the tile errors' texts are their numbers
            game.Table("building_lvup", "[{\"id\":1210010,\"build_id\":121001,\"build_lv\":0,\"BuildCost\":[{\"type\":\"gold\",\"id\":0,\"num\":5000}],\"build_cd\":0,"
                + "\"BuildEffect\":{},\"Resource\":[],\"VisitReward\":[],\"Condition\":[]}]");
            // Text 10200027 is the shortage message, and text 2 is the tile error for a closed
            // place.
            game.Table("text", "[{\"ID\":10200027,\"description\":\"Not enough materials\"},{\"ID\":2,\"description\":\"Blocked\"}]");
            EnterTown(game);
            VELDEBEXTownHelper.JumpSourceBuilding(121001);
            var cell = OpenBuildingList(game).GetComponentsInChildren<BuildingListCell>().Single(c => c.Name.text == "Farm");
            // With 5000 gold needed and 1000 held, the enter button is hidden and the shortage
            // text shows in its place.
            Assert.False(cell.BtnEnter.gameObject.activeSelf);
            Assert.Equal("Not enough materials", cell.DisableText.text);

            // placed where the map is closed, the building is refused with the tile error and nothing is sent
            cell.OnEnterClick();
            // OnEnterClick is still called with the button hidden. (9,9) is outside the open map,
            // so OnOkClick only shows the tip, sends no Town/Build, and leaves the building moving
            // for another try.
            TilemapInterface.I.SelectBuilding.OnBuildMoved(new Vector3Int(9, 9, 0));
            TilemapInterface.I.BuildMenus.OnOkClick();
            Assert.True(Run(game, () => Game.Tip("Blocked")), game.Log);
            Assert.False(game.Requested("Town/Build"));
            Assert.True(TilemapInterface.I.BuildingMoving);
        }
    }

    // the server's answer to a route, written into the test's server folder
    private static void Answer(Game game, string route, string json)
    {
        // A route may hold a slash, so Town/LvBuild becomes LvBuild.json inside a Town folder,
        // which is created first; an existing file is overwritten.
        var file = System.IO.Path.Combine(game.Server.DataFolder, route + ".json");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
        System.IO.File.WriteAllText(file, json);
    }

    private static string FarmUpgrading(int level, int until)
    {
        // Builds a success answer for b1 at (1,1) with the given level and next_level_time;
        // FarmUpgrading(1, now + 120) describes a level 1 farm whose upgrade ends in 120 s.
        return "{\"code\":0,\"msg\":\"\",\"data\":{\"user_build\":[{\"build_uuid\":\"b1\",\"build_id\":121001,\"level\":" + level
            + ",\"isLeft\":1,\"next_level_time\":" + until + ",\"last_gather_time\":0,\"x\":1,\"y\":1}]}}";
    }

    [Fact]
    public void AFarmLevelsUpForTheCostItsConfigSetsAndItsWaitIsSkippedForFaith()
    {
        using (var game = new Game("town"))
        {
            EnterTown(game);
            var farm = TilemapInterface.I.GetBuilding("b1");
            Touch(farm);
            TilemapInterface.I.BuildMenus.OnLevelUpClick();
            Assert.True(Run(game, () => game.View<BuildingStrengthenView>() != null), game.Log);
            var view = game.View<BuildingStrengthenView>();
            Assert.Equal("Farm", view.BuildName.text);
            Assert.Equal("600", view.Costs[0].CostCount.text); // building_lvup: level 2 costs 600 gold, takes 120 s

            // The answer is written before the confirm, so LvBuild's reply carries an end 120 s
            // ahead. A next_level_time above 0 then shows LvUp, and the next touch opens the
            // upgrading root.
            Answer(game, "Town/LvBuild", FarmUpgrading(1, GameTimeTool.ServerTime() + 120));
            view.OnConfirmClick();
            Assert.True(Run(game, () => farm.Model.next_level_time > 0), game.Log);
            Assert.True(game.Requested("Town/LvBuild"));
            Assert.True(farm.LvUp.gameObject.activeSelf); // the building site's countdown
            Touch(farm);
            Assert.True(TilemapInterface.I.BuildMenus.Roots[0].activeSelf); // the upgrading menu

            // 120 s left at 60 s a faith: 2 of the player's 10
            TilemapInterface.I.BuildMenus.OnSkipLvupClick();
            Assert.True(Run(game, () => game.View<AlertRewardView>() != null), game.Log);
            game.View<AlertRewardView>().OnClickOk();
            Assert.True(Run(game, () => farm.Model.level == 2), game.Log);
            Assert.True(game.Requested("Town/QuickLvBuild"));
            Assert.Equal(0, farm.Model.next_level_time);
            Assert.False(farm.LvUp.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AnUpgradingFarmCannotLevelAgainItsSkipNeedsEnoughFaithAndItCanBeCalledOff()
    {
        using (var game = new Game("town"))
        {
            game.Table("text", "[{\"ID\":10200051,\"description\":\"Cannot level up\"},{\"ID\":10200047,\"description\":\"Not enough faith\"}]");
            EnterTown(game);
            var farm = TilemapInterface.I.GetBuilding("b1");
            // An hour-long upgrade is started straight through TownRequest, without the menus.
            Answer(game, "Town/LvBuild", FarmUpgrading(1, GameTimeTool.ServerTime() + 3600));
            TownRequest.UpgradeBuilding(farm.Model);
            Assert.True(Run(game, () => farm.Model.next_level_time > 0), game.Log);

            Touch(farm);
            // While the farm is upgrading, the level-up button only shows text 10200051 and opens
            // no view.
            TilemapInterface.I.BuildMenus.OnLevelUpClick();
            Assert.True(Run(game, () => Game.Tip("Cannot level up")), game.Log);
            Assert.Null(game.View<BuildingStrengthenView>());
            // an hour left is 60 faith, the player holds 10
            TilemapInterface.I.BuildMenus.OnSkipLvupClick();
            Assert.True(Run(game, () => Game.Tip("Not enough faith")), game.Log);
            Assert.Null(game.View<AlertRewardView>());
            Assert.False(game.Requested("Town/QuickLvBuild"));
            // the upgrade can be called off instead
            TilemapInterface.I.BuildMenus.OnCancelLvupClick();
            Assert.True(Run(game, () => farm.Model.next_level_time == 0), game.Log);
            Assert.True(game.Requested("Town/Cancel"));
            Assert.Equal(1, farm.Model.level);
            Assert.False(farm.LvUp.gameObject.activeSelf);
        }
    }

    // HomeView's merge button opens the workshop's merges; its lists as the prefabs hold them: the merges down the
    // left (MergeItemIconNew), the materials of the chosen one across the item page (ItemIconNew)
    private static BuildingMergeView OpenMerges(Game game)
    {
        // The merge button opens BuildingMergeView. The three lists the view holds are destroyed,
        // and the merge list and item grid are replaced with lists of their cell prefabs;
        // TrumpGrid is left to the test that opens that tab.
        game.LogIn();
        game.View<HomeView>().OnClickMerge();
        Assert.True(Run(game, () => game.View<BuildingMergeView>() != null), game.Log);
        var view = game.View<BuildingMergeView>();
        foreach (var blank in new TableViewController[] { view.Grid, view.ItemPage.ItemGrid, view.TrumpPage.TrumpGrid }) Object.Destroy(blank.gameObject);
        view.Grid = Game.List<VListController>(view, "Prefabs/Cell/MergeItemIconNew", new Vector2(200, 800));
        view.ItemPage.ItemGrid = Game.List<HListController>(view.ItemPage, "Prefabs/Cell/ItemIconNew", new Vector2(600, 140));
        view.OnTagChanged(0, null); // the materials tab
        // Returns once a material icon shows on the item page.
        Assert.True(Run(game, () => view.ItemPage.GetComponentsInChildren<ItemIconNew>().Any()), game.Log);
        return view;
    }

    [Fact]
    public void TheWorkshopMergesMaterialsForTheirCost()
    {
        using (var game = new Game("town-merge"))
        {
            var view = OpenMerges(game);
            Assert.EndsWith("1", view.LevelText.text); // the workshop's level
            // Only one merge is listed for the workshop's level 1.
            Assert.Single(view.Grid.GetComponentsInChildren<MergeItemIconNew>());
            // combine row 1: 2 carrots and 50 gold make an onion; 5 carrots held make at most 2
            var page = view.ItemPage;
            Assert.Equal("Onion", page.ItemName.text);
            Assert.Contains("50", page.CostGold.text);
            // AddOne raises the count to 2 and the gold to 2 × 50 = 100; a third onion would need
            // 6 carrots of the 5 held, so AddBtn is disabled.
            page.AddOne();
            Assert.Equal("2", page.MergeCount.text);
            Assert.Contains("100", page.CostGold.text);
            Assert.False(page.AddBtn.enabled);
            Assert.True(Run(game, () => page.ItemGrid.GetComponentsInChildren<ItemIconNew>().Any(i => i.Num.text.Contains("4"))), game.Log);

            // OnConfirm sends Combine/Combine with the row's id and the count, and its answer
            // opens BuildingMergeResultView.
            page.OnConfirm();
            Assert.True(Run(game, () => game.View<BuildingMergeResultView>() != null), game.Log);
            var sent = game.Server.Requests.Last(r => r.Key == "Combine/Combine").Value;
            Assert.Contains("id=1", sent);
            Assert.Contains("count=2", sent);
            // the result plays for two seconds and closes itself
            Assert.True(Run(game, () => game.View<BuildingMergeResultView>() == null, 600), game.Log);
        }
    }

    // a combine row: id, page (MergeType + 1), workshop level, gold, what it makes; one carrot each
    private const string Merge = "{{\"id\":{0},\"type\":{1},\"build_id\":121003,\"build_lv\":{2},\"day_limit\":0,\"ItemCost\":[{{\"type\":\"item\",\"id\":601,\"num\":1}}],"
        + "\"ExtraCost\":[{{\"type\":\"gold\",\"id\":0,\"num\":{3}}}],\"Reward\":[{{\"type\":\"{4}\",\"id\":{5},\"num\":1}}]}}";

    // the shipped combine rows of the item and trump tabs: carrot soup, and the card Sword
    [Fact]
    public void TheWorkshopsItemAndTrumpPagesMerge()
    {
        // The item tab shows the carrot soup row for 50 gold. TrumpGrid is given a list before the
        // trump tab is picked, because OpenMerges destroyed the blank one.
        using (var game = new Game("town-merge"))
        {
            var view = OpenMerges(game);
            view.OnTagChanged((int)MergeType.Item, null);
            Assert.Equal("Carrot soup", view.ItemPage.ItemName.text);
            Assert.Contains("50", view.ItemPage.CostGold.text);
            var page = view.TrumpPage;
            page.TrumpGrid = Game.List<HListController>(page, "Prefabs/Cell/ItemIconNew", new Vector2(600, 140));
            // Picking the trump tab shows its page and hides the item page.
            view.OnTagChanged((int)MergeType.Trump, null);
            Assert.True(page.gameObject.activeSelf);
            Assert.False(view.ItemPage.gameObject.activeSelf);
            Assert.Equal("Sword", page.ItemName.text); // trump 2001
            Assert.Contains("100", page.CostGold.text);
            Assert.True(Run(game, () => page.TrumpGrid.GetComponentsInChildren<ItemIconNew>().Any()), game.Log);

            page.OnConfirm();
            Assert.True(Run(game, () => game.View<BuildingMergeResultView>() != null), game.Log);
            // The trump page confirms through the same Combine route, here with row id 3.
            Assert.Contains("id=3", game.Server.Requests.Last(r => r.Key == "Combine/Combine").Value);
        }
    }

    [Fact]
    public void AMergeBeyondTheGoldOrTheWorkshopsLevelCannotBeConfirmed()
    {
        using (var game = new Game("town-merge"))
        {
            // an onion for 5000 gold (1000 held), and a second onion merge that needs the workshop at level 2
            game.Table("combine", "[" + string.Format(Merge, 1, 1, 1, 5000, "item", 602) + "," + string.Format(Merge, 2, 1, 2, 10, "item", 602) + "]");
            // Each text's {0} is filled with the building's name or with the level.
            game.Table("text", "[{\"ID\":10800001,\"description\":\"Needs {0}\"},{\"ID\":10800002,\"description\":\"at Lv{0}\"}]");
            var view = OpenMerges(game);
            var page = view.ItemPage;
            // Gold beyond what is held shows in red and disables ConfirmBtn; the merge is open, so
            // NoOpenTip stays hidden.
            Assert.Equal("<color=#FF0000>5000</color>", page.CostGold.text);
            Assert.False(page.ConfirmBtn.enabled);
            Assert.False(view.NoOpenTip.activeSelf);

            Assert.True(Run(game, () => view.Grid.GetComponentsInChildren<MergeItemIconNew>().Length == 2), game.Log);
            // The second row, picked by hand through OnCellClick, needs a level 2 workshop.
            // NoOpenTip shows with the two filled texts, and the confirm button's object is
            // hidden, not just disabled.
            view.OnCellClick(view.Grid, view.Grid.GetCell(1, true));
            Assert.True(view.NoOpenTip.activeSelf);
            Assert.Equal("Needs Workshop", view.BuildName.text);
            Assert.Equal("at Lv2", view.BuildLevel.text);
            Assert.False(page.ConfirmBtn.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheMerchantTradesItemsForWhatThePlayerHolds()
    {
        using (var game = new Game("town-merge"))
        {
            game.LogIn();
            game.View<HomeView>().OnClickShops();
            Assert.True(Run(game, () => game.View<StoreMainView>() != null), game.Log);
            game.View<StoreMainView>().OnChangeClick();
            Assert.True(Run(game, () => game.View<BusinessView>() != null), game.Log);
            var view = game.View<BusinessView>();
            var prefab = Resources.Load<GameObject>("Prefabs/Cell/BusinessCell").GetComponent<BusinessCell>();
            // The merchant view is reached through the store's change button, and the cell prefab
            // gets its three button roots before the list is built from it.
            prefab.Btns = Enumerable.Range(0, 3).Select(i => Part<Transform>(prefab, "Btn" + i).gameObject).ToArray(); // trade, too few, traded
            view.Table = Game.List<VListController>(view, "Prefabs/Cell/BusinessCell", new Vector2(800, 600));
            // RefreshUI fills the new list with two offers, and the refresh cost shows 20.
            view.RefreshUI();
            Assert.True(Run(game, () => view.GetComponentsInChildren<BusinessCell>().Length == 2), game.Log);
            Assert.Equal("20", view.RefreshCost.text);
            var cells = view.GetComponentsInChildren<BusinessCell>().OrderBy(c => c.Index).ToArray();
            // o1: 2 carrots (5 held) for an onion; o2: 10 carrots, too many
            Assert.Equal("Carrot", cells[0].CostName.text);
            // X2 and X1 are the first offer's cost and reward counts.
            Assert.Equal("X2", cells[0].CostCount.text);
            Assert.Equal("X1", cells[0].RewardCount.text);
            Assert.True(cells[0].Btns[0].activeSelf);
            // The second offer asks for more than is held, so its second root shows instead of the
            // first.
            Assert.True(cells[1].Btns[1].activeSelf);

            // Trading the first offer sends business/ExchangeObject with item_id=o1, and the
            // redrawn first cell shows its third root.
            cells[0].OnChangeClick();
            Assert.True(Run(game, () => view.GetComponentsInChildren<BusinessCell>().Any(c => c.Index == 0 && c.Btns[2].activeSelf)), game.Log);
            Assert.Contains("item_id=o1", game.Server.Requests.Last(r => r.Key == "business/ExchangeObject").Value);
        }
    }

    [Fact]
    public void AGoldMinesBubbleGathersItsGoldAndItsInfoTellsWhatItMakes()
    {
        using (var game = new Game("town-gather"))
        {
            EnterTown(game);
            // gold mine g1 last gathered long ago: its bubble is up and full (60 gold an hour, 100 at most)
            var mine = TilemapInterface.I.GetBuilding("g1");
            Assert.True(mine.Bubble.activeSelf);
            // The bubble's slider is full, and the third icon, the full one, is shown.
            Assert.Equal(1f, mine.BubbleSlider.FillAmount);
            Assert.True(mine.BubbleIcons[2].gameObject.activeSelf);

            // OnBubbleClick sends Town/Gather for g1 and hides the bubble; m_Gathers then holds
            // one result of 100 gold, the mine's most.
            mine.OnBubbleClick();
            Assert.True(Run(game, () => game.Requested("Town/Gather") && !mine.Bubble.activeSelf), game.Log);
            Assert.Contains("build_uuid=g1", game.Server.Requests.Last(r => r.Key == "Town/Gather").Value);
            var gathered = TownRequest.m_Gathers.Single();
            Assert.Equal("g1", gathered.build_uuid);
            Assert.Equal(100, gathered.reward.Unit.num);

            // its info lists the gold it makes
            Touch(mine);
            // OnInfoClick opens BuildingInfoView, whose product list is replaced and reloaded by
            // hand; its single product is gold.
            TilemapInterface.I.BuildMenus.OnInfoClick();
            Assert.True(Run(game, () => game.View<BuildingInfoView>() != null), game.Log);
            var info = game.View<BuildingInfoView>();
            Assert.Equal("Gold mine", info.BuildName.text);
            info.ProductGrid = Game.List<HListController>(info, "Prefabs/Cell/ProductIcon", new Vector2(600, 120));
            info.ProductGrid.Reload();
            Assert.True(Run(game, () => info.GetComponentsInChildren<ProductIcon>().Any()), game.Log);
            Assert.Equal("Gold", info.GetComponentsInChildren<ProductIcon>().Single().Item.item_name);
        }
    }

    // the prosperity ranking opened in the town, its list as the prefab holds it, on its world tab
    private static VELDEBEXProsperityRankView OpenProsperityRank(Game game)
    {
        // Enters the town, opens the ranking, gives it a vertical list, wires TabControl to
        // OnTabChanged and picks tab 0. It returns when three rows other than the player's own
        // self row show.
        EnterTown(game);
        ViewController.Navigation.OpenViewAsync<VELDEBEXProsperityRankView>(false);
        Assert.True(Run(game, () => game.View<VELDEBEXProsperityRankView>() != null), game.Log);
        var view = game.View<VELDEBEXProsperityRankView>();
        view.ListController = Game.List<VListController>(view, "Prefabs/Cell/VELDEBEXProsperityRankItem", new Vector2(650, 800));
        view.TabControl.OnTabChange.AddListener(view.OnTabChanged);
        view.TabControl.OnHeadClick(0);
        Assert.True(Run(game, () => view.GetComponentsInChildren<VELDEBEXProsperityRankItem>().Count(i => i != view.SelfVELDEBEXProsperityRankItem) == 3), game.Log);
        return view;
    }

    private static VELDEBEXProsperityRankItem RankOf(VELDEBEXProsperityRankView view, string name)
    {
        // Single throws when no row, or more than one row, carries that name.
        return view.ListController.GetComponentsInChildren<VELDEBEXProsperityRankItem>().Single(i => i.NameText.text == name);
    }

    [Fact]
    public void TheProsperityRankListsTownsAndATapVisitsOne()
    {
        using (var game = new Game("town"))
        {
            var view = OpenProsperityRank(game);
            // The world tab asks town/TownBoomRankWorld. The top row shows rank 1, its town name
            // and a prosperity of 500, and the player's own row ranks 3.
            Assert.True(game.Requested("town/TownBoomRankWorld"));
            var ann = RankOf(view, "Ann");
            Assert.Equal("1", ann.RankText.text);
            Assert.Equal("Rivertown", ann.TownNameText.text);
            Assert.Equal("500", ann.BoomText.text);
            Assert.Equal("3", view.SelfVELDEBEXProsperityRankItem.RankText.text); // the player's own row

            // Tapping a row visits that town: GetFriendTown goes out with the row's uid 2, the
            // friend's town name and building f1 are loaded, and the navigation state records a
            // visit from the prosperity rank.
            ann.OnCellClick();
            Assert.True(Run(game, () => TownModel.User.IsFriendTown && TilemapInterface.I.GetBuilding("f1") != null), game.Log);
            Assert.Contains("fUid=2", game.Server.Requests.Last(r => r.Key == "Town/GetFriendTown").Value);
            Assert.Equal("Rivertown", TownModel.User.friend_town_name);
            Assert.Equal(TownNavigationState.TownProsperityToFriendTown, VELDEBEXTownHelper.NavigationState);
            Assert.False(game.View<TownView>().TownMenus.activeSelf); // no building menus in a friend's town, nor the top bar
            Assert.Null(game.View<TownTopView>());
        }
    }

    [Fact]
    public void ATownOnTheBlacklistOrThePlayersOwnIsNotVisitedFromTheRank()
    {
        using (var game = new Game("town"))
        {
            // Text 10200077's {0} takes the tapped row's name.
            game.Table("text", "[{\"ID\":10200077,\"description\":\"{0} is blacklisted\"}]");
            var view = OpenProsperityRank(game);
            RankOf(view, "Bob").OnCellClick();
            Assert.True(Run(game, () => Game.Tip("Bob is blacklisted")), game.Log);
            // Tapping the player's own row does nothing: ten frames later no GetFriendTown has
            // been sent and the town is still not a friend's.
            RankOf(view, "Player").OnCellClick();
            Run(game, () => false, 10);
            Assert.False(game.Requested("Town/GetFriendTown"));
            Assert.False(TownModel.User.IsFriendTown);
        }
    }

    [Fact]
    public void TheTownLevelsUpAndItsWaitIsSkippedAfterAsking()
    {
        using (var game = new Game("town"))
        {
            // the shipped town_lvup: town level 1 levels up, level 2 is the last
            game.Table("text", "[{\"ID\":10300012,\"description\":\"Town Lv\"},{\"ID\":10300001,\"description\":\"Level up\"},"
                + "{\"ID\":10300004,\"description\":\"Max\"},{\"ID\":10200065,\"description\":\"Finish now for {0} faith?\"}]");
            // The level-up button is pressed three times: the first press sends Town/LvTown, the
            // second asks to finish for faith, and the third, at the last level, sends nothing.
            EnterTown(game); // the town opens its top bar
            Assert.True(Run(game, () => game.View<TownTopView>() != null), game.Log);
            var top = game.View<TownTopView>();
            Run(game, () => false, 2);
            Assert.Equal("Town", top.VELDEBEXName.text);
            Assert.Equal("Town Lv1", top.VELDEBEXLevel.text);
            Assert.Equal("Level up", top.VELDEBEXCd.Text.text);

            top.OnLevelupClick();
            // LvTown's answer sets next_level_time to 2000000000, and the top bar's countdown ends
            // at the same time.
            Assert.True(Run(game, () => TownModel.User.next_level_time == 2000000000), game.Log);
            Assert.Equal(2000000000, top.VELDEBEXCd.EndTime);
            // while it builds, the button asks to finish it for faith
            top.OnLevelupClick();
            Assert.True(Run(game, () => game.View<AlertView>() != null), game.Log);
            Assert.StartsWith("Finish now for ", game.View<AlertView>().MsgText.text);
            // OK sends Town/QuickLvTown; level 2 is the last level, so the button's text turns to
            // the max text.
            game.View<AlertView>().OnClickOk();
            Assert.True(Run(game, () => TownModel.User.level == 2), game.Log);
            Assert.True(game.Requested("Town/QuickLvTown"));
            Assert.Equal("Town Lv2", top.VELDEBEXLevel.text);
            Assert.Equal("Max", top.VELDEBEXCd.Text.text);
            top.OnLevelupClick(); // at the last level nothing is asked
            Run(game, () => false, 10);
            // A single LvTown in all shows that the third press sent none.
            Assert.Single(game.Server.Requests, r => r.Key == "Town/LvTown");
        }
    }

    [Fact]
    public void TheTownIsRenamedAndAnEmptyRudeOrLongNameIsRefused()
    {
        using (var game = new Game("town"))
        {
            game.Table("text", "[{\"ID\":10200043,\"description\":\"Enter a name\"},{\"ID\":10200033,\"description\":\"Name is empty\"},"
                + "{\"ID\":10200001,\"description\":\"Rude word\"},{\"ID\":10102017,\"description\":\"Six letters at most\"}]");
            EnterTown(game);
            ViewController.Navigation.OpenViewAsync<ModifyTownNameView>(false);
            Assert.True(Run(game, () => game.View<ModifyTownNameView>() != null), game.Log);
            var rename = game.View<ModifyTownNameView>();
            // An empty input only shows a tip. "Rivers" is sent through Town/SetTownName, and its
            // answer renames the town and closes the view.
            rename.OnModifyTownNameClick();
            Assert.True(Run(game, () => Game.Tip("Enter a name")), game.Log);
            rename.NameInput.text = "Rivers";
            rename.OnModifyTownNameClick();
            Assert.True(Run(game, () => TownModel.User.town_name == "Rivers" && game.View<ModifyTownNameView>() == null), game.Log);
            Assert.Contains("name=Rivers", game.Server.Requests.Last(r => r.Key == "Town/SetTownName").Value);

            // the town's name field on its top bar (the town opens it) checks a name the same way, and its length
            var top = game.View<TownTopView>();
            // OnEndEdit is called as the field would call it. An empty name, a rude word and
            // "Longtown" (eight letters against a limit of six) are each refused with a tip, so
            // SetTownName was still sent once; "Bay", three letters, is accepted and shown on the
            // bar.
            top.OnEndEdit("");
            Assert.True(Run(game, () => Game.Tip("Name is empty")), game.Log);
            top.OnEndEdit("badword");
            Assert.True(Run(game, () => Game.Tip("Rude word")), game.Log);
            top.OnEndEdit("Longtown");
            Assert.True(Run(game, () => Game.Tip("Six letters at most")), game.Log);
            Assert.Single(game.Server.Requests, r => r.Key == "Town/SetTownName");
            top.OnEndEdit("Bay");
            Assert.True(Run(game, () => TownModel.User.town_name == "Bay" && top.VELDEBEXName.text == "Bay"), game.Log);
        }
    }

    [Fact]
    public void ABatchGatherListsWhatEachBuildingGave()
    {
        using (var game = new Game("town-gather"))
        {
            game.Table("text", "[{\"ID\":10000005,\"description\":\"Lv\"}]");
            EnterTown(game);
            // The batch gather is requested straight through TownRequest, and its answer leaves
            // one result in m_Gathers and hides g1's bubble.
            TownRequest.BuildingGatherBatch();
            Assert.True(Run(game, () => game.Requested("Town/GatherBatch") && TownRequest.m_Gathers.Count == 1 && !TilemapInterface.I.GetBuilding("g1").Bubble.activeSelf), game.Log);
            ViewController.Navigation.OpenViewAsync<TownGatherBatchView>(false);
            Assert.True(Run(game, () => game.View<TownGatherBatchView>() != null), game.Log);
            var view = game.View<TownGatherBatchView>();
            // The view's item prefab and list are supplied by hand before RefreshUI. The single
            // cell shows the building's name in corner brackets, three spaces, text 10000005 and
            // the level, plus an X100 reward icon.
            view.GetItemPrefab = Resources.Load<GameObject>("Prefabs/Cell/TownGatherItemIcon"); // the icon each reward gets
            view.Grid = Game.List<VListController>(view, "Prefabs/Cell/TownGatherResCell", new Vector2(650, 800));
            view.RefreshUI();
            Assert.True(Run(game, () => view.GetComponentsInChildren<TownGatherResCell>().Any()), game.Log);
            var cell = view.GetComponentsInChildren<TownGatherResCell>().Single();
            Assert.Equal("「Gold mine」   Lv1", cell.BuildingName.text);
            Assert.Equal("X100", cell.GetComponentsInChildren<TownGatherItemIcon>().Single().Count.text);
        }
    }

    [Fact]
    public void ABuildingEventsRankListsTheWorldAndFriendsByBuildingLevel()
    {
        using (var game = new Game("town"))
        {
            EnterTown(game);
            // SetActId(7, 121001) runs in the open callback, so the view asks for event 7 of
            // building 121001, whose name becomes the title.
            ViewController.Navigation.OpenViewAsync<BuildingActivityRankView>(false, ret => (ret as BuildingActivityRankView).SetActId(7, 121001));
            Assert.True(Run(game, () => game.View<BuildingActivityRankView>() != null), game.Log);
            var view = game.View<BuildingActivityRankView>();
            view.ListController = Game.List<VListController>(view, "Prefabs/Cell/BuildingActivityRankItem", new Vector2(650, 800));
            view.TabControl.OnTabChange.AddListener(view.OnTabChanged);
            // Waits until the rank model holds event 7 and friend page data; the world request
            // carried act_id=7.
            Assert.True(Run(game, () => TownActivityRankPageModel.curActId == 7 && TownActivityRankPageModel.friendPageData != null), game.Log);
            Assert.Contains("act_id=7", game.Server.Requests.Last(r => r.Key == "Town/BuildLvRankWorld").Value);
            Assert.Equal("Farm", view.TitleText.text);
            view.TabControl.OnHeadClick(0);
            // Lists each row as name:level in Index order.
            System.Func<string[]> names = () => view.ListController.GetComponentsInChildren<BuildingActivityRankItem>().OrderBy(i => i.Index).Select(i => i.NameText.text + ":" + i.BuildLevelText.text).ToArray();
            Assert.True(Run(game, () => names().Length == 2), game.Log);
            // On the world tab a level 3 row stands above the player's level 1 row, so the player
            // ranks 2; the friend tab has one row and ranks the player 1.
            Assert.Equal(new[] { "Ann:3", "Player:1" }, names());
            Assert.Equal("2", view.SelfRankItem.RankText.text);
            view.TabControl.OnHeadClick(1);
            Assert.True(Run(game, () => names().Length == 1), game.Log);
            Assert.Equal("1", view.SelfRankItem.RankText.text);
        }
    }

    [Fact]
    public void TheFloorIsRedrawnFromTheDesignMenusAndSent()
    {
        using (var game = new Game("town"))
        {
            game.Table("text", "[{\"ID\":1,\"description\":\"Outside the town\"},{\"ID\":3,\"description\":\"A building stands there\"}]");
            EnterTown(game);
            var design = TilemapInterface.I.TilemapDesignMenus;
            // OnPageChange is created and wired by hand so that paging reaches the design menus'
            // OnPageChanged.
            design.Page.OnPageChange = new PageViewController.ScrollPageEvent(); // as the prefab wires its pages to the menus
            design.Page.OnPageChange.AddListener(design.OnPageChanged);
            // The floor design opens the design menus and hides the town menus; its first page
            // lists the river first and then the floor tiles, four in all.
            TilemapInterface.I.OnDesignFloorClick();
            Assert.True(design.gameObject.activeSelf);
            Assert.False(TilemapInterface.I.TownView.TownMenus.activeSelf);
            // the floor page: river first, then the floor tiles (building.json)
            var cell = design.Page.CurrentPage as TownDesignCell;
            Assert.Equal(new[] { "River", "Mud", "Locked", "Disabled" }, cell._configs.Where(c => c != null).Select(c => c.build_name).ToArray());

            // Button 0 picks the river brush. OnDrawFloor at (4,4) sets that tile's floor to
            // 100004 at once, while (9,9) outside the town and (1,1) under the farm are refused
            // with texts 1 and 3 and keep their floor.
            cell.Btns[0].onClick.Invoke(); // the river brush
            Assert.Equal("River", design.DrawName.text);
            TilemapInterface.I.OnDrawFloor(new Vector3Int(4, 4, 0)); // a touch on a tile of the map
            Assert.Equal(100004, TilemapInterface.I.TileManager.Get(4, 4).FloorConfig.build_id);
            TilemapInterface.I.OnDrawFloor(new Vector3Int(9, 9, 0));
            Assert.True(Run(game, () => Game.Tip("Outside the town")), game.Log);
            TilemapInterface.I.OnDrawFloor(new Vector3Int(1, 1, 0)); // under the farm
            Assert.True(Run(game, () => Game.Tip("A building stands there")), game.Log);
            Assert.NotEqual(100004, TilemapInterface.I.TileManager.Get(1, 1).FloorConfig.build_id);

            // OnOkClick sends Town/Design with the changed tile; the answer stores floor 100004
            // for (4,4) in TownModel, and the manager's Changes list is emptied.
            design.OnOkClick();
            Assert.True(Run(game, () => TownModel.User.Find(4, 4) != null), game.Log);
            Assert.Equal(100004, TownModel.User.Find(4, 4).floor_id);
            Assert.Contains("\"x\":4,\"y\":4", System.Uri.UnescapeDataString(game.Server.Requests.Last(r => r.Key == "Town/Design").Value));
            Assert.Empty(TilemapInterface.I.TileManager.Changes);
        }
    }

    [Fact]
    public void AnUpgradeWhoseTimeHasComeIsConfirmedByATouch()
    {
        using (var game = new Game("town"))
        {
            EnterTown(game);
            var farm = TilemapInterface.I.GetBuilding("b1");
            // Using the current server time makes the upgrade due at once. next_level_time stays
            // above 0 until the touch sends Town/AffirmLvBuild, whose answer brings level 2 and
            // shows LvUpFinished.
            Answer(game, "Town/LvBuild", FarmUpgrading(1, GameTimeTool.ServerTime()));
            TownRequest.UpgradeBuilding(farm.Model);
            Assert.True(Run(game, () => farm.Model.next_level_time > 0), game.Log);
            Touch(farm);
            Assert.True(Run(game, () => farm.Model.level == 2), game.Log);
            Assert.Contains("build_uuid=b1", game.Server.Requests.Last(r => r.Key == "Town/AffirmLvBuild").Value);
            Assert.Equal(0, farm.Model.next_level_time);
            Assert.True(farm.LvUpFinished.activeSelf); // the finished level-up's effect
        }
    }

    [Fact]
    public void AFarmIsRemovedFromTheMapAfterAsking()
    {
        using (var game = new Game("town"))
        {
            EnterTown(game);
            var farm = TilemapInterface.I.GetBuilding("b1");
            Touch(farm);
            // OnDeleteClick asks through AlertView; OK sends Town/Destroy for b1, and the answer
            // removes the model and the unit and frees (1,1).
            TilemapInterface.I.BuildMenus.OnDeleteClick();
            Assert.True(Run(game, () => game.View<AlertView>() != null), game.Log);
            game.View<AlertView>().OnClickOk();
            Assert.True(Run(game, () => BuildingModel.Get("b1") == null && TilemapInterface.I.GetBuilding("b1") == null), game.Log);
            Assert.Contains("build_uuid=b1", game.Server.Requests.Last(r => r.Key == "Town/Destroy").Value);
            Assert.True(TilemapInterface.I.TileManager.Get(1, 1).CanBuild()); // its tiles are free again
        }
    }

    [Fact]
    public void ARolesFeedRecordsComeWithTheLoginAndKeepTheFirstFeelOfEachItem()
    {
        using (var game = new Game("town-feed"))
        {
            game.LogIn(); // feed_record: role 1001 hates onions
            // The records arrive with the login: item 602 reads Hate, and 601, never fed, reads
            // None.
            Assert.Equal(FeedRecordType.Hate, FeedRecordModel.GetRecord(1001, 602));
            Assert.Equal(FeedRecordType.None, FeedRecordModel.GetRecord(1001, 601));

            var role = RoleModel.Get("1001");
            RoleRequest.TakeItem(role, ItemModel.Get("601")); // a carrot; the answer's feel 2
            // The first feed's answer, feel 2, is recorded as Like.
            Assert.True(Run(game, () => FeedRecordModel.GetRecord(1001, 601) != FeedRecordType.None), game.Log);
            Assert.Equal(FeedRecordType.Like, FeedRecordModel.GetRecord(1001, 601));
            // The second answer, feel 4, is written before the second feed. After both requests
            // and five more frames 601 still reads Like, so the first feel recorded for an item
            // stays.
            Answer(game, "Role/TakeItem", "{\"code\":0,\"msg\":\"\",\"data\":{\"feel\":4}}");
            RoleRequest.TakeItem(role, ItemModel.Get("601"));
            Assert.True(Run(game, () => game.Server.Requests.Count(r => r.Key == "Role/TakeItem") == 2), game.Log);
            Run(game, () => false, 5);
            Assert.Equal(FeedRecordType.Like, FeedRecordModel.GetRecord(1001, 601));
        }
    }

    [Fact]
    public void ARoleStayingInTheTownTalksWhenTapped()
    {
        using (var game = new Game("town-roles"))
        {
            // the town's role 1001 (GetTown role) and what it says when tapped (the shipped town_talk 1)
            EnterTown(game);
            // The town-roles data has a single role staying in the town, config 1001.
            var role = TilemapInterface.I.TileManager.AllRoles.Single();
            Assert.Equal(1001, role.ConfigId);
            // OnClick shows the talk line and sends Town/HitRole; afterwards the role's flag in
            // TownModel.User.roles is false and its love is 15.
            role.OnClick();
            Assert.True(Run(game, () => role.Talk.text == "Nice day!"), game.Log);
            Assert.Contains("role_id=1001", game.Server.Requests.Last(r => r.Key == "Town/HitRole").Value);
            Assert.False(TownModel.User.roles["1001"]);
            Assert.Equal(15, RoleModel.Get("1001").love);
        }
    }

    [Fact]
    public void ARoleWithNoFreeTileLeftIsPutAway()
    {
        using (var game = new Game("town-roles"))
        {
            EnterTown(game);
            var role = TilemapInterface.I.TileManager.AllRoles.Single();
            var manager = TilemapInterface.I.TileManager;
            // Setting every tile to DisableLand leaves the role nowhere to stand; three frames
            // later its object is inactive, and the log holds no line from RoleUnit.Update.
            foreach (var tile in manager.AllTiles.Values) tile.SetConfig(manager.DisableLand, 0, false); // no tile left to stand on
            Run(game, () => false, 3);
            Assert.False(role.gameObject.activeSelf);
            Assert.DoesNotContain("RoleUnit.Update", game.Log);
        }
    }

    [Fact]
    public void ARoadIsDrawnTileByTileFromItsEnd()
    {
        using (var game = new Game("town"))
        {
            // Text 4 is the tip for drawing away from the road's end.
            game.Table("text", "[{\"ID\":4,\"description\":\"Draw from the road's end\"}]");
            EnterTown(game);
            var design = TilemapInterface.I.TilemapDesignMenus;
            design.Page.OnPageChange = new PageViewController.ScrollPageEvent(); // as the prefab wires its pages to the menus
            design.Page.OnPageChange.AddListener(design.OnPageChanged);
            // The road design's page lists TearDown and then Path.
            TilemapInterface.I.OnDesignRoadClick();
            var cell = design.Page.CurrentPage as TownDesignCell;
            Assert.Equal(new[] { "TearDown", "Path" }, cell._configs.Where(c => c != null).Select(c => c.build_name).ToArray());

            cell.Btns[1].onClick.Invoke(); // the path
            // Each drawn tile must touch the last one: (4,4), (4,5) and (5,5) link up, while (2,5)
            // is three columns from (5,5), so it gets the tip and no road.
            TilemapInterface.I.OnDrawRoad(new Vector3Int(4, 4, 0));
            TilemapInterface.I.OnDrawRoad(new Vector3Int(4, 5, 0));
            TilemapInterface.I.OnDrawRoad(new Vector3Int(5, 5, 0));
            TilemapInterface.I.OnDrawRoad(new Vector3Int(2, 5, 0)); // not next to the road's end
            Assert.True(Run(game, () => Game.Tip("Draw from the road's end")), game.Log);
            Assert.Equal(3, TilemapInterface.I.RoadLink.Count);
            Assert.Equal("Path", TilemapInterface.I.TileManager.Get(4, 5).Road.Config.build_name);
            Assert.Null(TilemapInterface.I.TileManager.Get(2, 5).Road.Config);

            // OnOkClick saves the road, so TownModel gets road 100101 for (4,5) and RoadLink is
            // cleared.
            design.OnOkClick();
            Assert.True(Run(game, () => TownModel.User.Find(5, 5) != null), game.Log);
            Assert.Equal(100101, TownModel.User.Find(4, 5).road_id);
            Assert.Empty(TilemapInterface.I.RoadLink);
        }
    }
}
