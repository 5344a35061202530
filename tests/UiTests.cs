/*
 * Exercises the UI controls by building them inside a Game, advancing it frame by frame and
 * asserting on cell positions, texts and the callbacks raised. The list tests give a list
 * controller a NumberListView as its data source, which makes SortOption rows read "Row N" and
 * records clicked and long-touched indices. The screen tests first bring the game to its login
 * screen with the sort-name table loaded (AtLogin), then open a view through Navigation (Open),
 * setting it up before any frame runs. Each test disposes its Game at the end of a using block,
 * and the page test also unhooks the action update it adds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The UI controls the screens are built from: the list views (cells from their data source, reused while
// scrolling, clicks and long touches handed back), tabs and pages, sort and multi-choose, the input controls.
public class UiTests
{
    /// <summary>
    /// Sort-name table rows keyed by sort_id. The tests rely on the positions in each Des list: 4
    /// gives the role sort names (index 2 is "Attack", 4 is "Speed"), 1 the order (index 1 is
    /// "Down"), 7 the rarities and 8 the mail kinds.
    /// </summary>
    private const string SortStrings =
        "[{\"sort_id\":1,\"Des\":[\"Up\",\"Down\"]}," +
        "{\"sort_id\":4,\"Des\":[\"Level\",\"Rarity\",\"Attack\",\"Hp\",\"Speed\",\"Element\",\"Cost\",\"Skill\",\"Time\",\"Name\",\"Id\",\"Get\"]}," +
        "{\"sort_id\":7,\"Des\":[\"All\",\"R\",\"SR\",\"SSR\"]}," +
        "{\"sort_id\":8,\"Des\":[\"All\",\"Gift\",\"System\",\"Event\"]}]";

    // A list screen as a view's prefab holds it: the view is the data source, SortOption rows are its cells.
    public class NumberListView : ViewController, ITableViewDataSource
    {
        /// <summary>
        /// Number of rows reported to the list; lowering it and calling Reload must shrink the
        /// list.
        /// </summary>
        public int Count = 100;
        public Vector2 Size = new Vector2(200, 50);
        /// <summary>
        /// Per-index height overrides; an index not in the map gets Size, so only listed rows
        /// differ.
        /// </summary>
        public Dictionary<int, float> Heights = new Dictionary<int, float>();
        /// <summary>
        /// Indices in the order the list handed clicks back, so a test can check both which cell
        /// answered and that a swallowed click added nothing.
        /// </summary>
        public List<int> Clicked = new List<int>();
        public List<int> LongTouched = new List<int>();

        public int OnCellCountGet(TableViewController table) { return Count; }
        public Vector2 OnCellSizeGet(TableViewController table, int index)
        {
            return Heights.TryGetValue(index, out float h) ? new Vector2(Size.x, h) : Size;
        }
        /// <summary>
        /// Casts each cell to SortOption, so any list built on this source must use the SortOption
        /// cell prefab.
        /// </summary>
        public void OnCellUpdate(TableViewController table, TableViewCell cell) { ((SortOption)cell).sortName.text = "Row " + cell.Index; }
        public void OnCellClick(TableViewController table, TableViewCell cell) { Clicked.Add(cell.Index); }
        public void OnCellLongTouch(TableViewController table, TableViewCell cell) { LongTouched.Add(cell.Index); }
    }

    private static NumberListView ListView(int count)
    {
        // The view gets a RectTransform so it can stand in a UI hierarchy as a screen would.
        var view = new GameObject("NumberListView", typeof(RectTransform)).AddComponent<NumberListView>();
        view.Count = count;
        return view;
    }

    private static string[] Shown(TableViewController list)
    {
        // Orders the live cells by index because the used-cell collection is not assumed to be in
        // row order after reuse.
        return list.GetUsedCells().OrderBy(c => c.Index).Select(c => ((SortOption)c).sortName.text).ToArray();
    }

    /// <summary>
    /// The condition never becomes true, so RunUntil simply runs n frames.
    /// </summary>
    private static void Frames(Game game, int n = 3) { game.RunUntil(() => false, n); }

    [Fact]
    public void AListShowsTheCellsOfItsDataSourceReusesThemWhileScrollingAndHandsClicksBack()
    {
        using (var game = new Game())
        {
            var view = ListView(100);
            // A 200×300 viewport over 50-high rows: six rows are visible at once.
            var list = Game.List<VListController>(view, "Prefabs/Cell/SortOption", new Vector2(200, 300));
            Frames(game);

            // 100 rows × 50 = 5000 of content height; the width stays 0.
            Assert.Equal(new Vector2(0, 5000), list.GetScrollRect().content.sizeDelta);
            Assert.Equal("Row 0", Shown(list)[0]);
            // Positions are measured from the content's centre: 2500, half of 5000, minus 25, half
            // a row, gives 2475 for row 0, and each later row sits 50 lower.
            Assert.Equal(2475f, list.GetShowCell(0).rectTransform.anchoredPosition.y);
            Assert.Equal(2425f, list.GetShowCell(1).rectTransform.anchoredPosition.y);
            int live = list.GetUsedCells().Count;
            // At least the six visible rows, with room for a few spare cells kept for reuse.
            Assert.InRange(live, 6, 12);

            var scroll = list.GetScrollRect();
            scroll.OnBeginDrag(new PointerEventData(EventSystem.current) { position = Vector2.zero });
            // A 2000 drag over 50-high rows moves the view about 40 rows down, hence "Row 40"
            // below.
            scroll.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(0, 2000) });
            scroll.OnEndDrag(new PointerEventData(EventSystem.current) { position = new Vector2(0, 2000) });
            Frames(game);

            Assert.Contains("Row 40", Shown(list));
            Assert.DoesNotContain("Row 0", Shown(list));
            Assert.Equal(live, list.GetUsedCells().Count);
            // Including inactive children proves scrolling reused the existing cells instead of
            // adding new ones.
            Assert.Equal(live, list.GetComponentsInChildren<SortOption>(true).Length);

            list.GetShowCell(41).OnCellClick();
            list.GetShowCell(42).OnLongTouch();
            // The data source receives the cell's own index, not its position among the live
            // cells.
            Assert.Equal(new[] { 41 }, view.Clicked);
            Assert.Equal(new[] { 42 }, view.LongTouched);
        }
    }

    // The game at its login screen with the view path list and the tables loaded, as screens are opened there.
    private static Game AtLogin(string sortStrings = SortStrings)
    {
        var game = new Game();
        // The table is registered before the config loader runs so the sort names are there when
        // screens read them.
        game.Table("sortstring", sortStrings);
        ViewPath.Init();
        ConfigLoader.LoadFromJson(false);
        game.Start("LoginScene");
        // Fails the test if the login screen never appears within RunUntil's default limit.
        Assert.True(game.RunUntil(() => game.View<LoginView>() != null));
        return game;
    }

    private static T Open<T>(Game game, System.Action<T> set) where T : ViewController
    {
        T view = null;
        // The set callback runs in the open's completion, before any of the view's frames are run.
        Navigation.OpenViewAsync<T>(false, ret => { view = (T)ret; set(view); });
        Assert.True(game.RunUntil(() => view != null));
        Frames(game);
        return view;
    }

    [Fact]
    public void TheRoleSelectScreensSortOptionGridShowsTheSortNamesAndAClickChoosesOne()
    {
        using (var game = AtLogin())
        {
            var view = Open<RoleSelectView>(game, v =>
            {
                // as the screen's prefab holds them: the role row is named HTableView, the options are SortOption cells
                v.RoleView.gameObject.name = "HTableView";
                // Setup the prefab would otherwise hold: a two-column grid 520 wide, filled with
                // SortOption cells.
                v.SortOptionView.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/SortOption");
                v.SortOptionView.ColumnCount = 2;
                ((RectTransform)v.SortOptionView.transform).sizeDelta = new Vector2(520, 600);
                v.SetCallBack(null, ChooseRoleFor.Team);
            });
            // With no choice made, the option text shows the first role sort name.
            Assert.Equal("Level", view.OptionTxt.text);

            view.OptionSelect();
            Frames(game);

            var grid = view.SortOptionView;
            // The grid holds one cell per RoleSortType value.
            Assert.Equal(System.Enum.GetValues(typeof(RoleSortType)).Length, grid.GetUsedCells().Count);
            Assert.Equal("Rarity", ((SortOption)grid.GetShowCell(1)).sortName.text);
            // With two columns, cell 2 starts the second row, 75 below cell 0.
            Assert.Equal(grid.GetShowCell(0).rectTransform.anchoredPosition.y - 75, grid.GetShowCell(grid.ColumnCount).rectTransform.anchoredPosition.y);

            grid.GetShowCell(2).OnCellClick();

            Assert.Equal("Attack", view.OptionTxt.text);
            // Choosing an option also closes the option panel.
            Assert.False(view.OptionPannel.activeSelf);
        }
    }

    [Fact]
    public void TheSortScreenShowsItsTabsAndConfirmsTheChosenOrder()
    {
        using (var game = AtLogin())
        {
            int[] chosen = null;
            var view = Open<SortView>(game, v =>
            {
                // Preselects role sort 2 ("Attack") and order 0; the callback records what is
                // confirmed.
                v.SetViewInfo(SortType.Role, 2, 0, (a, b) => chosen = new[] { a, b });
                // the prefab wires the tab rows to the screen
                v.Sort1Type.OnTabChange.AddListener(v.OnClickTab1);
                v.Sort2Type.OnTabChange.AddListener(v.OnClickTab2);
            });

            // The selected head is left out, leaving one head per role sort name, 12 in all.
            var heads = view.Sort1Type.GetComponentsInChildren<TabHead>().Where(h => h != view.Sort1Type.SelectedHead).ToArray();
            Assert.Equal(12, heads.Length);
            Assert.Equal("Attack", view.Sort1Type.SelectedHead.HeadLabel.text);
            // heads[3] sits 73 below heads[0] in the tab grid.
            Assert.Equal(heads[0].transform.localPosition.y - 73, heads[3].transform.localPosition.y);

            heads[4].OnButtonClick();
            // The order row is found by its head string rather than by position.
            view.Sort2Type.GetComponentsInChildren<TabHead>().Where(h => h.HeadString == "Down").First().OnButtonClick();
            Assert.Equal("Speed", view.Sort1Type.SelectedHead.HeadLabel.text);

            view.OnConfirm();
            Frames(game);

            // Confirming returns the sort index (4, "Speed") and the order index (1, "Down"), then
            // closes the screen.
            Assert.Equal(new[] { 4, 1 }, chosen);
            Assert.Null(game.View<SortView>());
        }
    }

    [Fact]
    public void TheMultiSortScreenPicksSeveralKindsAndConfirmsThem()
    {
        using (var game = AtLogin())
        {
            List<int> kinds = null, rarities = null;
            // An empty kind list and a rarity list holding only 1 ("R") are the starting choices;
            // the callback receives both lists on confirm.
            var view = Open<MultiSortView>(game, v => v.SetViewInfo(SortType.MailType, new List<int>(), new List<int> { 1 },
                (a, b) => { kinds = a; rarities = b; }, SortType.MailRarity));

            var rarityHeads = view.Sort2Type.GetComponentsInChildren<MultiChoose>().Where(h => h != view.Sort2Type.TabHead).ToArray();
            Assert.Equal(new[] { "All", "R", "SR", "SSR" }, rarityHeads.Select(h => h.HeadText.text));
            // The starting list shows as R selected only.
            Assert.Equal(new[] { false, true, false, false }, rarityHeads.Select(h => h.Selected.enabled));

            rarityHeads[3].OnClick();
            // Turning SSR on and then R off leaves SSR alone.
            rarityHeads[1].OnClick();
            view.OnConfirm();
            Frames(game);

            // The empty starting kind list comes back as every mail kind index, 0 to 3.
            Assert.Equal(new[] { 0, 1, 2, 3 }, kinds);
            Assert.Equal(new[] { 3 }, rarities);
            Assert.Null(game.View<MultiSortView>());
        }
    }

    [Fact]
    public void APageViewTurnsPagesAndItsPointsAndPageIndexFollow()
    {
        using (var game = new Game())
        {
            // AppBootStrap runs the game's actions each frame; its singleton is gone after an earlier test's game
            System.Action actions = AVG.Action.UpdateActions;
            // Hooked here and removed at the end of the test, so the page animation can advance
            // during Frames.
            PlayerLoop.Updating += actions;
            var go = new GameObject("Pages", typeof(RectTransform));
            // Unity defers a component's Awake until its object is active, so the controller
            // starts only after every field below is set.
            go.SetActive(false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(600, 400);
            var pages = go.AddComponent<PageViewController>();
            pages.Content = new GameObject("Content", typeof(RectTransform));
            pages.Content.transform.SetParent(go.transform, false);
            pages.PagePrefab = new GameObject("Page", typeof(RectTransform), typeof(PageViewCell));
            pages.PagePrefab.transform.SetParent(pages.Content.transform, false);
            pages.PagePoint = Resources.Load<GameObject>("Prefabs/PagePointTip").GetComponent<PagePointTip>();
            // The point prefab's Selected mark is turned off before it is used as the template.
            pages.PagePoint.Selected.enabled = false; // as the point's prefab is drawn: not selected
            pages.PagePointSize = new Vector2(20, 20);
            pages.PageCount = 3;
            // Given an event so the controller has one to raise when a page move completes.
            pages.OnPageChengeComplete = new UnityEngine.Events.UnityEvent();
            var shown = new List<int>();
            // Records only the page that is current, so each turn adds a single index.
            pages.OnPageChange.AddListener((cell, index) => { if (cell == pages.CurrentPage) shown.Add(index); });
            go.SetActive(true);
            Frames(game);
            Assert.Equal(new[] { 0 }, shown);

            pages.MovePage(true);
            // Twenty frames give the turn time to finish.
            Frames(game, 20);

            Assert.Equal(new[] { 0, 1 }, shown);
            Assert.Equal(1, pages.CurrentPage.PageIndex);
            // Three active points ordered left to right, with only the second, the current page,
            // marked.
            Assert.Equal(new[] { false, true, false }, Object.FindObjectsOfType<PagePointTip>().Where(p => p.gameObject.activeInHierarchy)
                .OrderBy(p => p.transform.localPosition.x).Select(p => p.Selected.enabled));

            pages.MovePage(true);
            Frames(game, 20);
            pages.MovePage(true);
            Frames(game, 20);
            // Three moves from page 0 stop at index 2: the last of three pages.
            Assert.Equal(2, pages.PageIndex);

            var index = Resources.Load<GameObject>("Prefabs/PageIndex").GetComponent<PageIndex>();
            index = Object.Instantiate(index.gameObject).GetComponent<PageIndex>();
            var asked = new List<int>();
            index.Changed.AddListener(asked.Add);
            // Shown on page 3 of 3: the back button stays, the forward button hides.
            index.SetPageShow(3, 3);
            Assert.True(index.LastBtn.gameObject.activeSelf);
            Assert.False(index.NextBtn.gameObject.activeSelf);
            Assert.Contains("3</size><size=24>/3", index.PageTip.text);
            index.OnClickLast();
            index.OnPageSubmit("9");
            // Back from page 3 asks for 2; submitting "9" past the count asks for 3, the last
            // page.
            Assert.Equal(new[] { 2, 3 }, asked);
            PlayerLoop.Updating -= actions;
        }
    }

    [Fact]
    public void ALongTouchOrADragOnACellsButtonGoesToTheViewOrTheListAndSwallowsTheClick()
    {
        using (var game = new Game())
        {
            var view = ListView(20);
            var list = Game.List<VListController>(view, "Prefabs/Cell/SortOption", new Vector2(200, 300));
            Frames(game);
            var cell = list.GetShowCell(1);
            var button = new GameObject("Button", typeof(RectTransform)).AddComponent<VELDEBEXButton>();
            button.transform.SetParent(cell.transform, false);
            // as a cell's prefab wires its button
            button.LongTouchTime = 0;
            button.onClick.AddListener(cell.OnCellClick);
            button.onLongTouch.AddListener(cell.OnLongTouch);
            Frames(game);

            var press = new PointerEventData(EventSystem.current);
            button.OnPointerDown(press);
            Frames(game, 30);
            button.OnPointerUp(press);
            button.OnPointerClick(press);
            // The long touch reached the view for cell 1, and the click that followed was dropped.
            Assert.Equal(new[] { 1 }, view.LongTouched);
            Assert.Empty(view.Clicked);

            button.OnPointerDown(press);
            // A press of only two frames counts as a plain click.
            Frames(game, 2);
            button.OnPointerUp(press);
            button.OnPointerClick(press);
            Assert.Equal(new[] { 1 }, view.Clicked);

            // a drag that starts on the button scrolls the list it stands in
            button.OnPointerDown(press);
            // The drag events are given to the button, which passes them to the list it sits in.
            button.OnBeginDrag(new PointerEventData(EventSystem.current) { position = Vector2.zero });
            button.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(0, 500) });
            button.OnEndDrag(new PointerEventData(EventSystem.current) { position = new Vector2(0, 500) });
            button.OnPointerUp(press);
            button.OnPointerClick(press);
            Frames(game);
            // The click after the drag is swallowed, and the list has scrolled away from row 0.
            Assert.Equal(new[] { 1 }, view.Clicked);
            Assert.DoesNotContain("Row 0", Shown(list));
        }
    }

    [Fact]
    public void ListKindsPlaceCellsFromTheirSizesAndDropCellsPastTheCount()
    {
        using (var game = new Game())
        {
            var across = Game.List<HListController>(ListView(50), "Prefabs/Cell/SortOption", new Vector2(500, 100));
            var free = ListView(10);
            free.Heights[0] = 120;
            var freeList = Game.List<VFreeListController>(free, "Prefabs/Cell/SortOption", new Vector2(200, 1000));
            var changing = ListView(10);
            changing.Heights[1] = 200;
            var changingList = Game.List<ChangableTableController>(changing, "Prefabs/Cell/SortOption", new Vector2(200, 1000));
            var shrinking = ListView(20);
            var vlist = Game.List<VListController>(shrinking, "Prefabs/Cell/SortOption", new Vector2(200, 1000));
            Frames(game);

            // 50 cells × 200 wide gives 10000 of content width.
            Assert.Equal(10000f, across.GetScrollRect().content.sizeDelta.x);
            Assert.Equal(200f, across.GetShowCell(1).rectTransform.anchoredPosition.x - across.GetShowCell(0).rectTransform.anchoredPosition.x);
            // A 500-wide viewport shows two or three 200-wide cells, plus spares.
            Assert.InRange(across.GetUsedCells().Count, 3, 6);

            // Free lists measure downward from the top: row 1 starts right below row 0's 120
            // height.
            Assert.Equal(-120f, freeList.GetShowCell(1).rectTransform.anchoredPosition.y);
            Assert.Equal(new Vector2(200, 120), freeList.GetShowCell(0).rectTransform.sizeDelta);

            // Row 0 is 50 high and row 1 200, so row 2 starts 250 below row 0.
            Assert.Equal(-250f, changingList.GetShowCell(2).rectTransform.anchoredPosition.y - changingList.GetShowCell(0).rectTransform.anchoredPosition.y);

            // 20 rows × 50 fill the 1000 viewport exactly, so every row has a live cell.
            Assert.Equal(20, vlist.GetUsedCells().Count);
            shrinking.Count = 3;
            vlist.Reload();
            Frames(game);
            Assert.Equal(new[] { "Row 0", "Row 1", "Row 2" }, Shown(vlist));
            // Without inactive children, only three SortOption rows remain active after the
            // reload.
            Assert.Equal(3, vlist.GetComponentsInChildren<SortOption>().Length);
        }
    }

    [Fact]
    public void AChooserWithAnAllHeadKeepsAllInStepWithTheOthers()
    {
        using (var game = new Game())
        {
            var chooser = Object.Instantiate(Resources.Load<GameObject>("Prefabs/MultiChooser")).GetComponent<MultiChooser>();
            // Makes the first head, "All", stand for every other head.
            chooser.FirstSetAll = true;
            var picked = new List<List<int>>();
            // Each list is copied so later changes to the passed list can't alter the recorded
            // entries.
            chooser.Choosed.AddListener(l => picked.Add(new List<int>(l)));
            // Starts with "A" (index 1) chosen.
            chooser.SetChooseState(new[] { "All", "A", "B" }, new List<int> { 1 });
            chooser.Init();
            var heads = chooser.GetComponentsInChildren<MultiChoose>().Where(h => h != chooser.TabHead).ToArray();
            bool[] Selected() { return heads.Select(h => h.Selected.enabled).ToArray(); }

            heads[2].OnClick();
            Assert.Equal(new[] { true, true, true }, Selected());
            // Once A and B are both on, All turns on too and is appended after them.
            Assert.Equal(new[] { 1, 2, 0 }, picked.Last());

            heads[1].OnClick();
            Assert.Equal(new[] { false, false, true }, Selected());
            // Turning A off also turns All off, leaving only B.
            Assert.Equal(new[] { 2 }, picked.Last());

            heads[0].OnClick();
            Assert.Equal(new[] { true, true, true }, Selected());
            heads[0].OnClick();
            // All toggles every head together, and all off reports an empty list.
            Assert.Equal(new[] { false, false, false }, Selected());
            Assert.Empty(picked.Last());
        }
    }

    [Fact]
    public void ATabHeaderOutOfRangeSelectsTheLastTabAndShowsOnlyItsPage()
    {
        using (var game = new Game())
        {
            var header = Object.Instantiate(Resources.Load<GameObject>("Prefabs/TabHeader")).GetComponent<TabHeader>();
            var pages = new[] { new GameObject("P0"), new GameObject("P1"), new GameObject("P2") };
            // Pages start hidden so only the chosen tab's page is shown afterwards.
            foreach (var p in pages) p.SetActive(false); // a tab's page is hidden in the prefab until its tab is chosen
            header.TabTargets = pages.Select((p, i) => new TabTarget("T" + i, p)).ToArray();
            // Index 7 is past the three tabs.
            header.TabIndex = 7;
            var changes = new List<int>();
            header.OnTabChange.AddListener((i, page) => changes.Add(i));
            Frames(game);

            // The out-of-range index became 2, the last tab, and raised a change for it.
            Assert.Equal(2, header.TabIndex);
            Assert.Equal("T2", header.SelectedHead.HeadLabel.text);
            header.OnHeadClick(0);
            header.OnHeadClick(5);
            Assert.Equal(new[] { true, false, false }, pages.Select(p => p.activeSelf));
            // Clicking head 5, past the last tab, raised no change and left page 0 shown.
            Assert.Equal(new[] { 2, 0 }, changes);
        }
    }
}
