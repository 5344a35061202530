/*
 * Runs the collection book end to end inside a logged-in Game. Each test sets up its tables, some
 * of them overlaid onto the game's shipped JSON through AddRows. It then patches the loaded page
 * prefabs with the grid cells, detail panels, tab headers and lists they need, opens HomeView's
 * book and a page, and polls game.RunUntil until the expected cells are active. The patches must
 * come before OpenBook, because they change the loaded prefab that the page is made from. Shown
 * and an Index sort let assertions address cells by position, and LastGalleryAsk reads the query
 * of the latest Gallery/get to check which kind a tab asked for.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Collection book: HomeView's book button opens BookView, whose buttons open the pages; each page lists its
// configs and asks Gallery/get which of them the player has collected (tests/data/book: monsters 2001 and 2002, the latter new, and item 3001).
public class BookTests
{
    /// <summary>
    /// Builds a Game over the book data set and replaces the enemy_info and item tables. It
    /// overlays resources and role_eup rows, runs the optional callback, resets two config models,
    /// and logs in. The callback runs after the default tables, so a test's Table call replaces one
    /// of them and its AddRows call extends the shipped file.
    /// </summary>
    private static Game LoggedIn(System.Action<Game> tables = null)
    {
        var game = new Game("book");
        // Three monsters with gallery ids 1 to 3; by the class comment the player has 2001 and
        // 2002, so 2003 is the one the monster page shows as not collected.
        game.Table("enemy_info", "[{\"enemy_info_id\":2001,\"enemy_name\":\"Slime\",\"description\":\"A soft slime\",\"gallery_id\":1,\"resource_id\":1},"
            + "{\"enemy_info_id\":2002,\"enemy_name\":\"Bat\",\"description\":\"A night bat\",\"gallery_id\":2,\"resource_id\":1},"
            + "{\"enemy_info_id\":2003,\"enemy_name\":\"Worm\",\"description\":\"A deep worm\",\"gallery_id\":3,\"resource_id\":1}]");
        // Item tags split the pages: 3001 and 3002 (tag 1) fill the prop page's first tab, 3003
        // (tag 2) its second, 3101 (tag 5) and 3102 (tag 6) the gift page's two tabs. Item 9 has
        // no tag_in_book, and none of the counted tabs shows it.
        game.Table("item", "[{\"item_id\":3001,\"item_name\":\"Herb\",\"description\":\"Heals a little\",\"tag_in_book\":1},"
            + "{\"item_id\":3002,\"item_name\":\"Ore\",\"description\":\"Hard stone\",\"tag_in_book\":1},"
            + "{\"item_id\":3003,\"item_name\":\"Stew\",\"description\":\"A recipe\",\"tag_in_book\":2},"
            + "{\"item_id\":3101,\"item_name\":\"Flower\",\"description\":\"Smells sweet\",\"tag_in_book\":5},"
            + "{\"item_id\":3102,\"item_name\":\"Cake\",\"description\":\"A dish\",\"tag_in_book\":6},"
            + "{\"item_id\":9,\"item_name\":\"Gold\"}]");
        // the roles' skin resource with the live2d that the story page's picture draws
        AddRows(game, "resources", "{\"res_id\":1,\"icon\":\"role1001\",\"fg\":\"character_1001\",\"spine\":\"role1\",\"live2d\":\"lina\"},{\"res_id\":2,\"fg\":\"BuildingIcon\"}");
        // Aria's stories (the shipped story.json): three at the first step, two at the last; the player read 8001 and 8004 is open (Story/RoleStoryView)
        AddRows(game, "role_eup", "{\"id\":2,\"star\":0,\"role_id\":1001,\"Cost\":[]}"); // the player's role has evolved once
        // Runs before the resets and LogIn, so anything it sets is in place for the whole run of
        // the test.
        if (tables != null) tables(game);
        // a new run starts without the last run's rows: these two tables' own Reset (which the loader calls) keeps them
        ConfigModel<MemoryConfig>.Reset();
        ConfigModel<StoryTownConfig>.Reset();
        // Logs in only after every table is set.
        game.LogIn();
        return game;
    }

    /// <summary>
    /// Keeps only components whose GameObject is active in the hierarchy, so counts and indexes
    /// match what the page displays rather than every object found.
    /// </summary>
    private static List<T> Shown<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    // The cell and detail panel that a real page prefab holds (the placeholder holds blank ones).
    private static void Dress<TView, TCell, TInfo>() where TView : Component where TCell : Component where TInfo : Component
    {
        // The page prefab is found by the view type's name, so TView must match the prefab's file
        // name under Prefabs/View.
        var prefab = Resources.Load<GameObject>("Prefabs/View/" + typeof(TView).Name);
        dynamic page = prefab.GetComponent<TView>();
        var cell = Resources.Load<GameObject>("Prefabs/Cell/" + typeof(TCell).Name);
        var item = cell.GetComponent<SubBookItem>();
        if (item != null && item.tableViewController != null) // (prefabs are loaded once a run)
        {
            // the list sets a cell's table when it makes the cell; the prefab holds neither table
            Object.DestroyImmediate(item.tableViewController.gameObject);
            Object.DestroyImmediate(item.tableExpandView.gameObject);
            item.tableViewController = null;
            item.tableExpandView = null;
        }
        // page is dynamic: GridView and BookInfoView are looked up by name at run time for
        // whichever TView is passed, so a page type without those members fails only when this
        // line runs.
        GridListController grid = page.GridView;
        grid.CellPrefab = cell;
        // the engine stand-in's Instantiate copies a component's unserialized fields by reference, so every page
        // made from this prefab shares the grid's cell pools: give this run's pages their own (Unity makes new ones)
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        // Both field lookups name TableViewController's private fields. If either field is
        // renamed, GetField returns null and SetValue throws a NullReferenceException.
        typeof(TableViewController).GetField("_usedCells", flags).SetValue(grid, new Dictionary<int, TableViewCell>());
        typeof(TableViewController).GetField("_unusedCells", flags).SetValue(grid, new List<TableViewCell>());
        grid.ColumnCount = 4; // a page's grid shows four cells a row in a window of four rows
        ((RectTransform)grid.transform).sizeDelta = new Vector2(500, 540);
        // A panel of the wanted type is already there, either from the prefab or from an earlier
        // test in the same run, so nothing is added twice.
        if (page.BookInfoView is TInfo) return;
        // Otherwise a new panel is made under the page prefab itself, so every page opened from it
        // carries the panel.
        var info = Object.Instantiate(Resources.Load<GameObject>("Prefabs/View/" + typeof(TInfo).Name), prefab.transform);
        page.BookInfoView = info.GetComponent<TInfo>();
    }

    // A page's tab header as its prefab holds it: the tabs named, none of them its own page object.
    private static void Tabs<TView>(params string[] names) where TView : Component
    {
        // The entries carry only titles. The order of names gives the tab indexes, so
        // OnHeadClick(1) later selects the second name.
        dynamic page = Resources.Load<GameObject>("Prefabs/View/" + typeof(TView).Name).GetComponent<TView>();
        TabControl tabs = page.TabHeader;
        tabs.TabEntrys = names.Select(n => new TabControlEntry { TabHeadTitle = n }).ToList();
    }

    /// <summary>
    /// Returns the monster cells sorted by Index, so cells[0] is the first config (2001) however
    /// FindObjectsOfType ordered them.
    /// </summary>
    private static List<MonsterBookItem> OpenMonsters(Game game)
    {
        Dress<MonsterBookView, MonsterBookItem, MonsterBookInfoView>();
        OpenBook(game).OnMonsterClick();
        Assert.True(game.RunUntil(() => game.View<MonsterBookView>() != null), game.Log);
        // Waits for all three monsters; a page that draws fewer cells makes RunUntil return false
        // and the assert prints the game's log.
        Assert.True(game.RunUntil(() => Shown<MonsterBookItem>().Count == 3), game.Log);
        return Shown<MonsterBookItem>().OrderBy(c => c.Index).ToList();
    }

    private static BookView OpenBook(Game game)
    {
        // The book is reached only through HomeView, so the game must be logged in and on its home
        // view before this call.
        game.View<HomeView>().OnClickBook();
        Assert.True(game.RunUntil(() => game.View<BookView>() != null), game.Log);
        return game.View<BookView>();
    }

    [Fact]
    public void MonsterPageShowsTheCollectedMonsterAndHidesTheOther()
    {
        // The using block disposes the game when the test ends, also on a failed assert.
        using (var game = LoggedIn())
        {
            var cells = OpenMonsters(game);

            // The page must fetch the collected set from the server before drawing marks.
            Assert.True(game.Requested("Gallery/get"));
            // Cells are numbered in order, three digits each: NO.001 to NO.003.
            Assert.Equal(new[] { "NO.001", "NO.002", "NO.003" }, cells.Select(c => c.RoleName.text));
            // The two collected monsters show their info node; the third shows only its empty
            // node.
            Assert.True(cells[0].InfoNode.activeSelf && cells[1].InfoNode.activeSelf);
            Assert.False(cells[2].InfoNode.activeSelf);
            Assert.True(cells[2].NullNode.activeSelf);
            // The detail panel starts on the first collected entry, 2001, Slime.
            var info = ((MonsterBookInfoView)game.View<MonsterBookView>().BookInfoView);
            Assert.Equal("Slime", info.VELDEBEXNameText.text);
            Assert.Equal("A soft slime", info.VELDEBEXIntroduceText.text);
        }
    }

    [Fact]
    public void PropPageListsEachTabsItemsAndShowsTheCollectedOne()
    {
        using (var game = LoggedIn())
        {
            Dress<PropBookView, PropBookItem, PropBookInfoView>();
            Tabs<PropBookView>("Items", "Recipes");
            OpenBook(game).OnPropClick();
            Assert.True(game.RunUntil(() => game.View<PropBookView>() != null), game.Log);
            // The first tab, Items, holds the two tag-1 items, Herb and Ore.
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 2), game.Log);

            var cells = Shown<PropBookItem>().OrderBy(c => c.Index).ToList();
            Assert.True(cells[0].InfoNode.activeSelf);
            // Ore is not collected, so its cell shows the empty node.
            Assert.True(cells[1].NullNode.activeSelf);
            // The panel opens on Herb, the first collected item of the tab.
            Assert.Equal("Herb", ((PropBookInfoView)game.View<PropBookView>().BookInfoView).VELDEBEXNameText.text);
            Assert.Equal("Heals a little", ((PropBookInfoView)game.View<PropBookView>().BookInfoView).VELDEBEXIntroduceText.text);

            // Index 1 is the second title given to Tabs, Recipes, which holds only Stew (tag 2),
            // not collected.
            game.View<PropBookView>().TabHeader.OnHeadClick(1);
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 1), game.Log);
            Assert.True(Shown<PropBookItem>()[0].NullNode.activeSelf);
            Assert.StartsWith("type=4&", LastGalleryAsk(game)); // the recipes tab asks for its own kind
        }
    }

    [Fact]
    public void NewMarkStaysUntilTheEntryIsLookedAt()
    {
        using (var game = LoggedIn())
        {
            var cells = OpenMonsters(game);
            // The config object read here is the one the page marks; the checks below watch its
            // flags change.
            var bat = ConfigModel<EnemyInfoConfig>.Get(2002);
            Assert.True(bat.IsGet && bat.IsNew);
            // The mark is hidden by scaling it to zero rather than by deactivating it, so the test
            // compares scales.
            Assert.Equal(Vector3.zero, cells[0].NewTag.transform.localScale); // seen before: no mark
            Assert.Equal(Vector3.one, cells[1].NewTag.transform.localScale);

            cells[1].OnCellClick();
            // The condition never holds, so RunUntil just runs to its limit of 3 to let the
            // click's effects settle; its false result is ignored.
            game.RunUntil(() => false, 3);

            Assert.Equal(Vector3.zero, cells[1].NewTag.transform.localScale);
            // Looking at the entry clears IsNew but keeps IsGet: the mark is for new entries, not
            // for collected ones.
            Assert.False(bat.IsNew);
            Assert.True(bat.IsGet);
            // The click also moves the detail panel to the bat.
            Assert.Equal("Bat", ((MonsterBookInfoView)game.View<MonsterBookView>().BookInfoView).VELDEBEXNameText.text);
        }
    }

    [Fact]
    public void TipTellsACollectedEntrysStoryAndOnlyTheNameOfAnUncollectedOne()
    {
        using (var game = LoggedIn())
        {
            Dress<PropBookView, PropBookItem, PropBookInfoView>();
            Tabs<PropBookView>("Items", "Recipes");
            OpenBook(game).OnPropClick();
            // Two items on the first tab, as in the prop page test.
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 2), game.Log);
            var cells = Shown<PropBookItem>().OrderBy(c => c.Index).ToList();

            cells[1].OnCellClick();
            // Ore is not collected, so its tip holds only its name.
            Assert.Equal("Ore", cells[1].BookTipView.VELDEBEXTipText.text);
            Assert.False(cells[0].BookTipView.gameObject.activeSelf); // one tip at a time

            cells[0].OnCellClick();
            // Herb is collected, so its tip holds its description. Opening it closes Ore's tip, as
            // the next line checks.
            Assert.Equal("Heals a little", cells[0].BookTipView.VELDEBEXTipText.text);
            Assert.False(cells[1].BookTipView.gameObject.activeSelf);
        }
    }

    // twenty memories, the first and the last collected (tests/data/book), the last one with its story
    private static void Memories(Game game)
    {
        // Builds all twenty rows into one JSON array. For example, i = 1 gives memory_id and
        // main_id 901, gallery_id 1, name "Memory 1" and origin "Found in 1". Only i = 20 gets
        // call_memory "story_test", so memory 920 is the only one with a story to play.
        game.Table("memory", "[" + string.Join(",", Enumerable.Range(1, 20).Select(i => "{\"memory_id\":" + (900 + i)
            + ",\"main_id\":" + (900 + i) + ",\"gallery_id\":" + i + ",\"name\":\"Memory " + i + "\",\"description\":\"Story of " + i
            + "\",\"WearRoleIds\":[],\"SubSkillIds\":[],\"Cost\":[],\"Position\":[],\"resource_id\":1,\"origin\":\"Found in " + i
            + "\",\"call_memory\":\"" + (i == 20 ? "story_test" : "") + "\"}")) + "]");
    }

    /// <summary>
    /// Opens the memory page and returns its shown cells in Index order.
    /// </summary>
    private static List<MemoryBookItem> OpenMemories(Game game)
    {
        Dress<MemoryBookView, MemoryBookItem, MemoryBookInfoView>();
        OpenBook(game).OnMemoryClick();
        // Waits for any cells, not a fixed count, because the grid's window caps how many of the
        // twenty are drawn.
        Assert.True(game.RunUntil(() => game.View<MemoryBookView>() != null && Shown<MemoryBookItem>().Count > 0), game.Log);
        return Shown<MemoryBookItem>().OrderBy(c => c.Index).ToList();
    }

    [Fact]
    public void MemoryPageTellsACollectedMemoryAndWhereToFindAnother()
    {
        using (var game = LoggedIn(Memories))
        {
            var cells = OpenMemories(game);
            var info = (MemoryBookInfoView)game.View<MemoryBookView>().BookInfoView;

            Assert.Equal(16, cells.Count); // four rows of the twenty
            // Memory 1 is collected and memory 2 is not, by the class data.
            Assert.True(cells[0].InfoNode.activeSelf && cells[1].NullNode.activeSelf);
            Assert.Equal("Memory 1", info.MemoryName.text); // the first collected one is selected
            Assert.Equal("Story of 1", info.MemoryDes.text);

            cells[1].OnCellClick();
            // An uncollected memory hides the details area and tells only where it is found.
            Assert.False(info.MemoryDetailsArea.activeSelf);
            Assert.Equal("Found in 2", info.MemorySourceDes.text);
        }
    }

    [Fact]
    public void BackFromAMemorysStoryTheBookLandsOnThatMemory()
    {
        using (var game = LoggedIn(Memories))
        {
            OpenMemories(game);
            var view = game.View<MemoryBookView>();
            // Index 19 is the twentieth memory, the only one with a story. The grid is scrolled
            // first because that cell lies outside the sixteen drawn at first.
            view.GridView.MoveToIndex(19);
            Assert.True(game.RunUntil(() => Shown<MemoryBookItem>().Any(c => c.Index == 19)), game.Log);
            Shown<MemoryBookItem>().First(c => c.Index == 19).OnCellClick();
            ((MemoryBookInfoView)view.BookInfoView).GoStory();

            // Plays the story through and waits for the book page to come back.
            Assert.True(ReadStoryUntil(game, () => game.View<MemoryBookView>() != null), game.Log);

            // The page returns scrolled to the memory that was played, since the cell at Index 19
            // is drawn again.
            Assert.True(game.RunUntil(() => Shown<MemoryBookItem>().Any(c => c.Index == 19)), game.Log);
        }
    }

    // rows laid over a table of the game's (the town needs its own buildings)
    private static void AddRows(Game game, string name, string rows)
    {
        // Reads the game's own table file under DataPath/Resources/Config; the name must match an
        // existing file there or ReadAllText throws.
        string path = System.IO.Path.Combine(game.DataPath, "Resources", "Config", name + ".json");
        // Strips trailing whitespace and closing brackets and appends the rows as more array
        // items. For example, "[{a},{b}]\n" with rows "{c}" becomes "[{a},{b},{c}]". The rows must
        // be comma-separated objects with no brackets of their own.
        game.Table(name, System.IO.File.ReadAllText(path).TrimEnd().TrimEnd(']') + "," + rows + "]");
    }

    [Fact]
    public void BuildingPageListsEachTabsBuildingsAndShowsTheBuiltOne()
    {
        // Bakery and Forge (build_type 1, tag 0) belong on the Function tab and Fountain
        // (build_type 6, tag 1) on Decoration. All three use resource 2, whose fg names the
        // BuildingIcon art loaded below.
        using (var game = LoggedIn(g => AddRows(g, "building",
            "{\"build_id\":5001,\"build_type\":1,\"build_name\":\"Bakery\",\"build_des\":\"Bakes bread\",\"Space\":[1,1],\"resource_id\":2,\"tag_in_book\":0},"
            + "{\"build_id\":5002,\"build_type\":1,\"build_name\":\"Forge\",\"build_des\":\"Makes tools\",\"Space\":[1,1],\"resource_id\":2,\"tag_in_book\":0},"
            + "{\"build_id\":5003,\"build_type\":6,\"build_name\":\"Fountain\",\"build_des\":\"Splashes\",\"Space\":[1,1],\"resource_id\":2,\"tag_in_book\":1}")))
        {
            Dress<BuildingBookView, BuildingBookItem, BuildingBookInfoView>();
            // the building's art as a real prefab holds it: its unit's highlights, tile marks (3x3) and sort size,
            // the touch area of its picture
            var unit = Resources.Load<GameObject>("Prefabs/Town/BuildingUnit").GetComponent<BuildingUnit>();
            // Two highlight renderers, added to the unit prefab each time this test runs.
            unit.Highlights = new[] { new GameObject().AddComponent<UISpriteRenderer>(), new GameObject().AddComponent<UISpriteRenderer>() };
            // Adds tile marks named by row and column, "0,0" to "2,2" (i / 3 and i % 3). The
            // childCount check stops at nine, so a second run in the same process adds none.
            for (int i = 0; i < 9 && unit.TileHighlights.childCount < 9; i++) new GameObject(i / 3 + "," + i % 3).transform.SetParent(unit.TileHighlights, false);
            // SortSize is added only once per loaded prefab.
            if (unit.GetComponent<SortSize>() == null) unit.gameObject.AddComponent<SortSize>();
            var art = Resources.Load<GameObject>("Prefabs/Town/Buildings/BuildingIcon").GetComponent<BuildingIcon>();
            if (art.TouchRect.GetComponent<BuildingTouch>() == null) art.TouchRect.gameObject.AddComponent<BuildingTouch>();
            Tabs<BuildingBookView>("Function", "Decoration");
            OpenBook(game).OnBuildingClick();
            // At least three, because the shipped building table's own rows also reach the page.
            Assert.True(game.RunUntil(() => Shown<BuildingBookItem>().Count >= 3), game.Log); // with the town's own buildings

            var cells = Shown<BuildingBookItem>().OrderBy(c => c.Index).ToList();
            var info = (BuildingBookInfoView)game.View<BuildingBookView>().BookInfoView;
            // Exactly one building is collected; every other cell shows its empty node.
            Assert.True(cells.Count(c => c.InfoNode.activeSelf) == 1 && cells.Count(c => c.NullNode.activeSelf) == cells.Count - 1);
            Assert.Equal("Bakery", info.VELDEBEXNameText.text);
            Assert.Equal("Bakes bread", info.VELDEBEXIntroduceText.text);
            // The panel's icon draws a BuildingUnit configured for 5001, the Bakery.
            Assert.Equal(5001, info.Icon.GetComponentInChildren<BuildingUnit>().Config.build_id); // the building drawn
            // The Function tab asks the server for kind 6.
            Assert.StartsWith("type=6&", LastGalleryAsk(game));
            // Clicking the already selected building opens its full info view instead of just
            // reselecting it.
            cells.Single(c => c.InfoNode.activeSelf).OnCellClick(); // the selected one again: its details
            Assert.True(game.RunUntil(() => game.View<BuildingInfoView>() != null), game.Log);
            Assert.Equal("Bakery", game.View<BuildingInfoView>().BuildName.text);

            // The Decoration tab shows only Fountain, not collected, and asks for kind 7.
            game.View<BuildingBookView>().TabHeader.OnHeadClick(1);
            Assert.True(game.RunUntil(() => Shown<BuildingBookItem>().Count == 1), game.Log);
            Assert.True(Shown<BuildingBookItem>()[0].NullNode.activeSelf);
            Assert.StartsWith("type=7&", LastGalleryAsk(game));
        }
    }

    [Fact]
    public void GiftPageShowsTheGivenGiftAndTheDishTab()
    {
        using (var game = LoggedIn())
        {
            // The gift page reuses the prop page's cell and panel types.
            Dress<GiftBookView, PropBookItem, PropBookInfoView>();
            Tabs<GiftBookView>("Gifts", "Dishes");
            OpenBook(game).OnGiftClick();
            // The Gifts tab holds only Flower (tag 5), which is collected.
            Assert.True(game.RunUntil(() => game.View<GiftBookView>() != null && Shown<PropBookItem>().Count == 1), game.Log);
            Assert.True(Shown<PropBookItem>()[0].InfoNode.activeSelf);
            Assert.Equal("Flower", ((PropBookInfoView)game.View<GiftBookView>().BookInfoView).VELDEBEXNameText.text);

            game.View<GiftBookView>().TabHeader.OnHeadClick(1);
            // The Dishes tab holds only Cake (tag 6), not collected; it asks for kind 9.
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 1 && Shown<PropBookItem>()[0].NullNode.activeSelf), game.Log);
            Assert.StartsWith("type=9&", LastGalleryAsk(game));
        }
    }

    // plays the story shown to its end, a touch a page, until the condition holds
    private static bool ReadStoryUntil(Game game, System.Func<bool> condition)
    {
        // Waits up to 600 for the story view to appear before driving it.
        Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null, 600), game.Log);
        return game.RunUntil(() =>
        {
            // Touches the dialog only when the story parser waits for a page to be cleared, so
            // each step turns at most one page. The ?. covers the steps after the story view has
            // closed on the way back to the book.
            if (AVG.Config.Parser.WaitType == AVG.WaitStopType.WaitClearPage) game.View<YLAVGView>()?.Dialog.OnAvgTouched();
            // Checked every step, so the loop stops once the book is back, or returns false after
            // 1500.
            return condition();
        }, 1500);
    }

    [Fact]
    public void TownStoryPagePlaysACollectedStoryAndTheBookComesBackToIt()
    {
        // 7001 and 7002 carry gallery_story 1 and 7003 carries 2. The town page shows only the
        // first two, which is what its count of two checks.
        using (var game = LoggedIn(g => g.Table("story_town",
            "[{\"id\":7001,\"type_son\":1,\"index\":1,\"gallery_story\":1,\"file_name\":\"story_test\",\"name\":\"Harbor morning\",\"remark\":\"Lina wakes you\",\"Condition\":[],\"Reward\":[]},"
            + "{\"id\":7002,\"type_son\":1,\"index\":2,\"gallery_story\":1,\"file_name\":\"story_test\",\"name\":\"Night market\",\"condition_remark\":\"Build a market\",\"Condition\":[],\"Reward\":[]},"
            + "{\"id\":7003,\"type_son\":1,\"index\":3,\"gallery_story\":2,\"file_name\":\"story_test\",\"name\":\"Festival\",\"Condition\":[],\"Reward\":[]}]")))
        {
            Dress<BYTownStoryBookView, MainStoryBookItem, StoryBookInfoView>();
            OpenBook(game).OnStoryClick();
            Assert.True(game.RunUntil(() => Shown<MainStoryBookItem>().Count == 2), game.Log); // not the activity's story
            var cells = Shown<MainStoryBookItem>().OrderBy(c => c.Index).ToList();
            Assert.Equal(new[] { "Harbor morning", "Night market" }, cells.Select(c => c.RoleName.text));
            // Harbor morning is collected and Night market is not.
            Assert.True(cells[0].InfoNode.activeSelf && cells[1].NullNode.activeSelf);

            // Clicking a collected town story plays it, with no detail step in between.
            cells[0].OnCellClick();

            Assert.True(ReadStoryUntil(game, () => game.View<BYTownStoryBookView>() != null), game.Log);
            // After the story the same page comes back with both cells.
            Assert.True(game.RunUntil(() => Shown<MainStoryBookItem>().Count == 2), game.Log);
        }
    }

    [Fact]
    public void RolePageShowsTheOwnedRolesFormsSkillsAndFoods()
    {
        using (var game = LoggedIn(g =>
        {
            // The role has two FoodOffset entries, 3001 and 3002. The page lists only Herb (3001),
            // as the food assertion below checks.
            AddRows(g, "role", "{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"element\":1,\"skin_default\":1001,\"description\":\"A swordswoman\","
                + "\"DefaultSkillId\":[3001],\"SkillIds\":[3001,1],\"gallery_id\":1,\"FoodOffset\":{\"3001\":1,\"3002\":2}}");
            // The gallery synopsis, not the role's description, is the text the panel shows.
            g.Table("role_chara_gallery", "[{\"role_id\":1001,\"role_name\":\"Aria\",\"synopsis\":\"The town's sword\"}]");
        }))
        {
            Dress<RoleBookView, RoleBookItem, RoleBookInfoView>();
            var page = Resources.Load<GameObject>("Prefabs/View/RoleBookView").GetComponent<RoleBookView>();
            // The check skips the block when an earlier test in the run has already given the
            // prefab its lists.
            if (!(page.SkillList is VListController)) // the three detail lists of the prefab
            {
                // Game.List builds a list of the given controller type on the page, with that cell
                // prefab and window size.
                page.ShapeList = Game.List<HListController>(page, "Prefabs/Cell/RoleDetailsBookItem", new Vector2(300, 120));
                page.SkillList = Game.List<VListController>(page, "Prefabs/Cell/RoleBookSkillItem", new Vector2(500, 300));
                page.FoodList = Game.List<HListController>(page, "Prefabs/Cell/RoleBookFoodIcon", new Vector2(400, 120));
            }
            OpenBook(game).OnRoleClick();
            // Two roles in the book and one skill item shown for the owned role; both must be
            // drawn before reading them.
            Assert.True(game.RunUntil(() => Shown<RoleBookItem>().Count == 2 && Shown<RoleBookSkillItem>().Count == 1), game.Log);

            var cells = Shown<RoleBookItem>().OrderBy(c => c.Index).ToList();
            var info = (RoleBookInfoView)game.View<RoleBookView>().BookInfoView;
            Assert.True(cells[0].InfoNode.activeSelf && cells[1].NullNode.activeSelf);
            Assert.Equal("Aria", cells[0].RoleName.text);
            Assert.Equal("The town's sword", info.VELDEBEXIntroduceText.text);
            // The one skill item shows the name of skill 3001, as in the card test below.
            Assert.Equal("Slash", Shown<RoleBookSkillItem>()[0].SkillName.text);
            Assert.Equal(new[] { "Herb" }, Shown<RoleBookFoodIcon>().Select(f => f.VELDEBEXNameText.text)); // the loved food, not the other
            var shapes = Shown<RoleDetailsBookItem>().OrderBy(c => c.Index).ToList();
            // The first form is selected when the page opens.
            Assert.True(shapes[0].IsSelected && !shapes[1].IsSelected);

            // The background's Live2D model name is recorded so the form switch can be seen as a
            // model change.
            string first = ViewController.Navigation.Bg.Live2D.ModelName;
            shapes[1].OnCellClick(); // her star lets her evolved form show
            Assert.True(game.RunUntil(() => ViewController.Navigation.Bg.Live2D.ModelName != first), game.Log);
            Assert.True(game.RunUntil(() => Shown<RoleDetailsBookItem>().Any(c => c.Index == 1 && c.IsSelected)), game.Log);

            cells[1].OnCellClick(); // a role not had has no details
            Assert.True(game.RunUntil(() => Shown<RoleBookSkillItem>().Count == 0), game.Log);
            // The panel's text is emptied rather than left on the previous role.
            Assert.Equal("", info.VELDEBEXIntroduceText.text);
        }
    }

    [Fact]
    public void TrumpPageShowsTheCollectedCardsStatsAndSkill()
    {
        // Two cards, gallery ids 1 and 2; the test data has only the first collected.
        using (var game = LoggedIn(g => AddRows(g, "trump",
            "{\"trump_id\":2001,\"trump_name\":\"Sword\",\"rarity\":1,\"element\":1,\"role_skin_id\":1001,\"role_id\":1001,\"attack\":30,\"hp\":100,\"speed\":5,"
            + "\"star\":1,\"skill_id\":3001,\"SubSkillId\":[],\"resource_id\":1,\"description\":\"A card\",\"Sell\":[],\"Decompose\":[],\"gallery_id\":1},"
            + "{\"trump_id\":2003,\"trump_name\":\"Shield\",\"rarity\":2,\"element\":2,\"role_skin_id\":1002,\"role_id\":1002,\"attack\":10,\"hp\":300,\"speed\":2,"
            + "\"star\":2,\"skill_id\":3001,\"SubSkillId\":[],\"resource_id\":1,\"description\":\"A wall\",\"Sell\":[],\"Decompose\":[],\"gallery_id\":2}")))
        {
            Dress<TrumpBookView, TrumpBookItem, TrumpBookInfoView>();
            OpenBook(game).OnTrumpClick();
            Assert.True(game.RunUntil(() => Shown<TrumpBookItem>().Count == 2), game.Log);

            var cells = Shown<TrumpBookItem>().OrderBy(c => c.Index).ToList();
            var info = (TrumpBookInfoView)game.View<TrumpBookView>().BookInfoView;
            Assert.Equal(new[] { "NO.001", "NO.002" }, cells.Select(c => c.RoleName.text));
            Assert.True(cells[0].InfoNode.activeSelf && cells[1].NullNode.activeSelf);
            // The card page asks the server for kind 1.
            Assert.StartsWith("type=1&", LastGalleryAsk(game));
            Assert.Equal("Sword", info.VELDEBEXNameText.text);
            // The panel's order is HP, ATK, SPD, so 100, 30 and 5 come from hp, attack and speed,
            // not from the JSON's order.
            Assert.Equal(new[] { "100", "30", "5" }, new[] { info.HP.text, info.ATK.text, info.SPD.text });
            Assert.Equal("Slash", info.SkillName.text);
            Assert.Equal("A card", info.TrumpDes.text);
        }
    }

    [Fact]
    public void ActivityStoryPageListsTheActivitysStoriesAndPlaysOne()
    {
        using (var game = LoggedIn(g =>
        {
            // story_town is replaced with a single activity story (gallery_story 2, type_son 1),
            // and activity_icon with one activity.
            g.Table("story_town", "[{\"id\":7003,\"type_son\":1,\"index\":1,\"gallery_story\":2,\"file_name\":\"story_test\",\"name\":\"Festival\",\"Condition\":[],\"Reward\":[]}]");
            g.Table("activity_icon", "[{\"id\":1,\"name\":\"Summer\",\"resources\":1}]");
        }))
        {
            Dress<ActivityStoryBookView, ActivityStoryBookItem, StoryBookInfoView>();
            // the prefab's story list beside the activities' grid, and its three kinds' tab names
            var page = Resources.Load<GameObject>("Prefabs/View/ActivityStoryBookView").GetComponent<ActivityStoryBookView>();
            // The sub grid lists an activity's stories and uses the same cell prefab as the
            // activity grid, so both hold ActivityStoryBookItem cells.
            page.SubGridView.View = page;
            page.SubGridView.CellPrefab = page.GridView.CellPrefab;
            // The three names are per story kind. Only one appears later as a tab, so the header
            // is built from the kinds present.
            page.defTabNames = new List<string> { "Quests", "Buildings", "Greetings" };
            OpenBook(game).OnActivityStoryClick();
            Assert.True(game.RunUntil(() => Shown<ActivityStoryBookItem>().Count == 1), game.Log);
            // The activity page asks the server for kind 12.
            Assert.StartsWith("type=12&", LastGalleryAsk(game));

            // The one cell shown is the activity; clicking it swaps in its stories.
            Shown<ActivityStoryBookItem>()[0].OnCellClick(); // the activity
            Assert.True(game.RunUntil(() => Shown<ActivityStoryBookItem>().Any(c => c.RoleName.text == "Festival")), game.Log);
            // The single tab is the second name, Buildings, for the one story, whose type_son is
            // 1.
            Assert.Equal("Buildings", game.View<ActivityStoryBookView>().Header.TabEntrys.Single().TabHeadTitle);

            Shown<ActivityStoryBookItem>().First(c => c.RoleName.text == "Festival").OnCellClick();
            Assert.True(ReadStoryUntil(game, () => game.View<ActivityStoryBookView>() != null), game.Log);
        }
    }

    [Fact]
    public void BackToTheBookAPageOpensOnTheTabLeft()
    {
        using (var game = LoggedIn())
        {
            Dress<PropBookView, PropBookItem, PropBookInfoView>();
            Tabs<PropBookView>("Items", "Recipes");
            OpenBook(game).OnPropClick();
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 2), game.Log);
            game.View<PropBookView>().TabHeader.OnHeadClick(1);
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 1), game.Log);

            // as a story played from the book ends: its switch state, back to MainScene
            NavigateController.SwitchState = SceneSwitchState.BookToAvg;
            NavigateController.SwitchScene<MainScene>(true);
            // The reload can take long, so the wait is raised to 600.
            Assert.True(game.RunUntil(() => game.View<PropBookView>() != null && Shown<PropBookItem>().Count == 1, 600), game.Log);

            // The page reopens on the tab that was left, index 1, not on the first tab.
            Assert.Equal(1, game.View<PropBookView>().TabHeader.TabIndex);
            Assert.True(Shown<PropBookItem>()[0].NullNode.activeSelf); // the recipe, not the two items
            Assert.StartsWith("type=4&", LastGalleryAsk(game));
        }
    }

    // seventeen maps of one explore point and one story each (map i: 9000+i, its point 9100+i, its story 9200+i); the first
    // map's point has a second story, 9218; the stories of the first and the last map were seen (tests/data/book)
    private static void ExploreStories(Game game)
    {
        // For example, i = 3 gives map 9003 (sort 13), its point 9103 and its story 9203. The
        // extra i = 18 adds story 9218 on map 9001's point 9101 at index 18.
        var ids = Enumerable.Range(1, 17);
        AddRows(game, "map", string.Join(",", ids.Select(i => "{\"map_id\":" + (9000 + i) + ",\"map_name\":\"Land " + i + "\",\"Condition\":[],"
            + "\"hour\":[],\"weekday\":[],\"resource_id\":3001,\"sort\":" + (10 + i) + "}")));
        AddRows(game, "map_explore", string.Join(",", ids.Select(i => "{\"explore_id\":" + (9100 + i) + ",\"map_id\":" + (9000 + i)
            + ",\"index\":1,\"explore_name\":\"Cave " + i + "\",\"hour\":[],\"weekday\":[],\"Condition\":[],\"ConditionExplore\":[],"
            + "\"position\":[0,0],\"Reward\":[],\"BossType\":[]}")));
        AddRows(game, "map_event", string.Join(",", ids.Concat(new[] { 18 }).Select(i => "{\"event_id\":" + (9200 + i) + ",\"event_name\":\"Tale " + i
            + "\",\"map_id\":" + (9000 + (i == 18 ? 1 : i)) + ",\"explore_id\":" + (9100 + (i == 18 ? 1 : i)) + ",\"index\":" + i
            + ",\"script_begin\":\"story_test\",\"script_after\":\"\",\"AdvElement\":[],\"IntoCondition\":[],\"Cost\":[],\"Reward\":[],\"ExtraReward\":[]}")));
    }

    [Fact]
    public void ExploreStoryBookPagesTheMapsAndListsASeenPointsStories()
    {
        using (var game = LoggedIn(ExploreStories))
        {
            var page = Resources.Load<GameObject>("Prefabs/View/ExploreStoryBookView").GetComponent<ExploreStoryBookView>();
            // Builds the map grid and point list only once per run of the loaded prefab.
            if (!(page.ExploreList is VListController)) // the prefab's map grid (four a row) and explore point list
            {
                page.MapGrid = Game.List<GridListController>(page, "Prefabs/Cell/ExploreStoryBookMapItem", new Vector2(500, 540));
                // Four columns in a 540-high window give sixteen maps a page, so the seventeenth
                // lands on page two.
                page.MapGrid.ColumnCount = 4;
                page.ExploreList = Game.List<VListController>(page, "Prefabs/Cell/ExploreStoryExploreBookItem", new Vector2(500, 300));
            }
            // Story cells are dressed on the list view that the points open, with the plain sub
            // panel type.
            Dress<ExploreStoryListView, ExploreStoryBookItem, SubBookInfoView>();
            OpenBook(game).OnExploreStoryClick();
            Assert.True(game.RunUntil(() => Shown<ExploreStoryBookMapItem>().Count == 16), game.Log); // a page of sixteen
            // The explore story page asks the server for kind 13.
            Assert.StartsWith("type=13&", LastGalleryAsk(game));
            var view = game.View<ExploreStoryBookView>();
            var maps = Shown<ExploreStoryBookMapItem>().OrderBy(c => c.Index).ToList();
            Assert.Equal("Land 1", maps[0].RoleName.text);
            // Map 1's story was seen and map 2's was not.
            Assert.True(maps[0].InfoNode.activeSelf && maps[1].NullNode.activeSelf);

            view.OnNextClick();
            Assert.True(game.RunUntil(() => Shown<ExploreStoryBookMapItem>().Count == 1), game.Log);
            Assert.Equal("2", view.PageText.text);
            Assert.True(Shown<ExploreStoryBookMapItem>()[0].InfoNode.activeSelf); // the last map, its story seen
            // Page two is the last, so this click changes nothing; the following Prev then lands
            // on page one.
            view.OnNextClick(); // no third page
            view.OnPrevClick();
            Assert.True(game.RunUntil(() => Shown<ExploreStoryBookMapItem>().Count == 16), game.Log);
            Assert.Equal("1", view.PageText.text);

            Shown<ExploreStoryBookMapItem>().Single(c => c.Index == 1).OnCellClick();
            // Lets the click settle; the run to the limit here is expected.
            game.RunUntil(() => false, 3);
            Assert.Empty(Shown<ExploreStoryExploreBookItem>()); // a map not seen shows no points
            Shown<ExploreStoryBookMapItem>().Single(c => c.Index == 0).OnCellClick();
            Assert.True(game.RunUntil(() => Shown<ExploreStoryExploreBookItem>().Count == 1), game.Log);
            Assert.Equal("Cave 1", Shown<ExploreStoryExploreBookItem>()[0].RoleName.text);
            Shown<ExploreStoryExploreBookItem>()[0].OnCellClick();
            // Map 1's single point holds two stories, 9201 and 9218, and both are listed.
            Assert.True(game.RunUntil(() => Shown<ExploreStoryBookItem>().Count == 2), game.Log);
            var stories = Shown<ExploreStoryBookItem>().OrderBy(c => c.Index).ToList();
            Assert.Equal(new[] { "Tale 1", "Tale 18" }, stories.Select(c => c.RoleName.text));
            // Only Tale 1 was seen, so Tale 18 shows its empty node.
            Assert.True(stories[0].InfoNode.activeSelf && stories[1].NullNode.activeSelf);

            stories[0].OnCellClick();
            Assert.True(ReadStoryUntil(game, () => game.View<ExploreStoryBookView>() != null), game.Log);
        }
    }

    [Fact]
    public void RoleStoryPageShowsAnOwnedRolesStoriesStepByStepAndPlaysAnOpenOne()
    {
        using (var game = LoggedIn())
        {
            Dress<RoleStoryBookView, RoleStoryBookItem, SubBookInfoView>();
            var page = Resources.Load<GameObject>("Prefabs/View/RoleStoryBookView").GetComponent<RoleStoryBookView>();
            // The group cell prefab, one per step of a role's stories.
            var group = Resources.Load<GameObject>("Prefabs/Cell/RoleStoryGroupItem").GetComponent<RoleStoryGroupItem>();
            if (!(page.StoryList is VListController)) // the prefab's list of steps, each step's three story buttons
            {
                // The list and the three story buttons per group are built only if an earlier run
                // has not already done it.
                page.StoryList = Game.List<VListController>(page, "Prefabs/Cell/RoleStoryGroupItem", new Vector2(500, 450));
                var story = Resources.Load<GameObject>("Prefabs/Cell/SubRoleStoryBookItem");
                group.SubRoleStoryBookItems = Enumerable.Range(0, 3).Select(i => Object.Instantiate(story, group.transform).GetComponent<SubRoleStoryBookItem>()).ToArray();
            }
            OpenBook(game).OnRoleStoryClick();
            // Two groups, the first and the last step of the role's stories.
            Assert.True(game.RunUntil(() => Shown<RoleStoryGroupItem>().Count == 2), game.Log);
            // Story state comes from the server's Story/RoleStoryView answer.
            Assert.True(game.Requested("Story/RoleStoryView"));

            var roles = Shown<RoleStoryBookItem>().OrderBy(c => c.Index).ToList();
            Assert.True(roles[0].InfoNode.activeSelf && roles[1].NullNode.activeSelf);
            var steps = Shown<RoleStoryGroupItem>().OrderBy(c => c.Index).ToList();
            Assert.Equal(new[] { "Meeting", "Quarrel", "Silence" }, steps[0].SubRoleStoryBookItems.Select(s => s.VELDEBEXStoryNameText.text));
            // Only the read story's button is enabled; the other two of the first step are off.
            Assert.Equal(new[] { true, false, false }, steps[0].SubRoleStoryBookItems.Select(s => s.VELDEBEXButton.enabled)); // read, not taken
            var last = steps[1].SubRoleStoryBookItems;
            // The last step has two stories in slots 0 and 2; slot 1 is hidden, as the next line
            // checks.
            Assert.Equal(new[] { "Promise", "Farewell" }, new[] { last[0], last[2] }.Select(s => s.VELDEBEXStoryNameText.text)); // the end's two sides
            Assert.False(last[1].gameObject.activeSelf);
            // The open story's button is enabled, the other side's is not.
            Assert.True(last[0].VELDEBEXButton.enabled && !last[2].VELDEBEXButton.enabled);

            // Playing an open story returns to the role story page when it ends.
            last[0].OnCellClick();
            Assert.True(ReadStoryUntil(game, () => game.View<RoleStoryBookView>() != null), game.Log);
        }
    }

    [Fact]
    public void GalleryAnswerMarksWhatWasGotAndClearsWhatIsNoLonger()
    {
        // This test uses no Game; it resets the card table so only the rows below exist.
        ConfigModel<TrumpConfig>.Reset();
        // Card 3 has gallery_id 0, so it has no book number.
        ConfigModel<TrumpConfig>.LoadFromJson("[{\"trump_id\":1,\"gallery_id\":1},{\"trump_id\":2,\"gallery_id\":2},{\"trump_id\":3,\"gallery_id\":0}]");
        // Builds the card book list from the table; it must run after the load for the new rows to
        // count.
        BookModel.SetTrumpBookInfos();
        // Both selections are set so that ParsePage applies the answer to the card book.
        BookModel.SelectedBookType = BookType.Trump;
        BookModel.SelectedBookTabType = BookTabType.Trump;

        // In the map form, card 1 gets state 2 (got and new) and card 2, absent, stays not got.
        // Card 3 is left out of the book and is not marked got, though the answer holds key 3.
        BookModel.ParsePage(LitJson.JsonMapper.ToObject("{\"gallery\":{\"1\":2,\"3\":1}}")); // id: state (1 got, 2 got and new)
        Assert.Equal(new[] { 1, 2 }, BookModel.TrumpBookConfigs.Select(t => t.trump_id)); // the one without a book number is not in the book
        Assert.True(ConfigModel<TrumpConfig>.Get(1).IsGet && ConfigModel<TrumpConfig>.Get(1).IsNew);
        Assert.False(ConfigModel<TrumpConfig>.Get(2).IsGet);
        Assert.False(ConfigModel<TrumpConfig>.Get(3).IsGet);

        // The list form marks the listed ids as got without new. It also clears card 1, so each
        // answer replaces the previous marks instead of adding to them.
        BookModel.ParsePage(LitJson.JsonMapper.ToObject("{\"gallery\":[2]}")); // a plain list of got ids
        Assert.False(ConfigModel<TrumpConfig>.Get(1).IsGet);
        Assert.True(ConfigModel<TrumpConfig>.Get(2).IsGet && !ConfigModel<TrumpConfig>.Get(2).IsNew);
        // Reset again, so these rows do not reach other tests through the shared static model.
        ConfigModel<TrumpConfig>.Reset();
    }

    private static string LastGalleryAsk(Game game)
    {
        // Holds the request list's lock while reading it. Last throws when no Gallery/get was
        // made, which fails the test. The value is the request's query, such as "type=4&...".
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == "Gallery/get").Value;
    }
}
