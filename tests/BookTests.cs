using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Collection book: HomeView's book button opens BookView, whose buttons open the pages; each page lists its
// configs and asks Gallery/get which of them the player has collected (tests/data/book: 2001 new, 3001 seen).
public class BookTests
{
    private static Game LoggedIn()
    {
        var game = new Game("book");
        game.Table("enemy_info", "[{\"enemy_info_id\":2001,\"enemy_name\":\"Slime\",\"description\":\"A soft slime\",\"gallery_id\":1,\"resource_id\":1},"
            + "{\"enemy_info_id\":2002,\"enemy_name\":\"Bat\",\"description\":\"A night bat\",\"gallery_id\":2,\"resource_id\":1}]");
        game.Table("item", "[{\"item_id\":3001,\"item_name\":\"Herb\",\"description\":\"Heals a little\",\"tag_in_book\":1},"
            + "{\"item_id\":3002,\"item_name\":\"Ore\",\"description\":\"Hard stone\",\"tag_in_book\":1},"
            + "{\"item_id\":3003,\"item_name\":\"Stew\",\"description\":\"A recipe\",\"tag_in_book\":2},"
            + "{\"item_id\":9,\"item_name\":\"Gold\"}]");
        game.Table("resources", "[{\"res_id\":1,\"icon\":\"head1\"}]");
        game.LogIn();
        return game;
    }

    private static List<T> Shown<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
    }

    // The cell and detail panel that a real page prefab holds (the placeholder holds blank ones).
    private static void Dress<TView, TCell, TInfo>() where TView : Component where TCell : Component where TInfo : Component
    {
        var prefab = Resources.Load<GameObject>("Prefabs/View/" + typeof(TView).Name);
        dynamic page = prefab.GetComponent<TView>();
        var cell = Resources.Load<GameObject>("Prefabs/Cell/" + typeof(TCell).Name);
        var item = cell.GetComponent<SubBookItem>();
        if (item != null)
        {
            // the list sets a cell's table when it makes the cell; the prefab holds neither table
            Object.DestroyImmediate(item.tableViewController.gameObject);
            Object.DestroyImmediate(item.tableExpandView.gameObject);
            item.tableViewController = null;
            item.tableExpandView = null;
        }
        GridListController grid = page.GridView;
        grid.CellPrefab = cell;
        grid.ColumnCount = 4; // a page's grid shows four cells a row in a window of four rows
        ((RectTransform)grid.transform).sizeDelta = new Vector2(500, 540);
        var info = Object.Instantiate(Resources.Load<GameObject>("Prefabs/View/" + typeof(TInfo).Name), prefab.transform);
        page.BookInfoView = info.GetComponent<TInfo>();
    }

    // A page's tab header as its prefab holds it: the tabs named, none of them its own page object.
    private static void Tabs<TView>(params string[] names) where TView : Component
    {
        dynamic page = Resources.Load<GameObject>("Prefabs/View/" + typeof(TView).Name).GetComponent<TView>();
        TabControl tabs = page.TabHeader;
        tabs.TabEntrys = names.Select(n => new TabControlEntry { TabHeadTitle = n }).ToList();
    }

    private static BookView OpenBook(Game game)
    {
        game.View<HomeView>().OnClickBook();
        Assert.True(game.RunUntil(() => game.View<BookView>() != null), game.Log);
        return game.View<BookView>();
    }

    [Fact]
    public void MonsterPageShowsTheCollectedMonsterAndHidesTheOther()
    {
        using (var game = LoggedIn())
        {
            Dress<MonsterBookView, MonsterBookItem, MonsterBookInfoView>();
            OpenBook(game).OnMonsterClick();
            Assert.True(game.RunUntil(() => game.View<MonsterBookView>() != null), game.Log);
            Assert.True(game.RunUntil(() => Shown<MonsterBookItem>().Count == 2), game.Log);

            Assert.True(game.Requested("Gallery/get"));
            var cells = Shown<MonsterBookItem>().OrderBy(c => c.Index).ToList();
            Assert.Equal(new[] { "NO.001", "NO.002" }, cells.Select(c => c.RoleName.text));
            Assert.True(cells[0].InfoNode.activeSelf);
            Assert.False(cells[1].InfoNode.activeSelf);
            Assert.True(cells[1].NullNode.activeSelf);
            var info = game.View<MonsterBookInfoView>();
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
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 2), game.Log);

            var cells = Shown<PropBookItem>().OrderBy(c => c.Index).ToList();
            Assert.True(cells[0].InfoNode.activeSelf);
            Assert.True(cells[1].NullNode.activeSelf);
            Assert.Equal("Herb", game.View<PropBookInfoView>().VELDEBEXNameText.text);
            Assert.Equal("Heals a little", game.View<PropBookInfoView>().VELDEBEXIntroduceText.text);

            game.View<PropBookView>().TabHeader.OnHeadClick(1);
            Assert.True(game.RunUntil(() => Shown<PropBookItem>().Count == 1), game.Log);
            Assert.True(Shown<PropBookItem>()[0].NullNode.activeSelf);
            Assert.StartsWith("type=4&", LastGalleryAsk(game)); // the recipes tab asks for its own kind
        }
    }

    private static string LastGalleryAsk(Game game)
    {
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == "Gallery/get").Value;
    }
}
