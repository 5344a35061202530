/*
 * Walks the store through the real views: each test builds a Game on a canned answer set, revives
 * the MonoSingletons an earlier test destroyed, loads the item, text, store and mystery tables,
 * logs in and goes from HomeView to a shop. Views open without their prefab wiring, so the tests
 * attach list controllers and button or tab listeners themselves before tapping. They then check
 * cell texts, the confirm view and afterwards the player's gold, items and stock. Purchases go
 * through BuyConfirmView, and recharge goes through RechargePurchaseView and a channel callback
 * the test sends itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DrariRo.ChannelSDK;
using Xunit;
using Xunit.Abstractions;

// The store: from HomeView's shop button into StoreMainView, a shop by tag (StoreView) and its goods by type,
// buying with in-game currency through BuyConfirmView; the mystery shop; the recharge store.
public class StoreTests
{
    private readonly ITestOutputHelper _out;
    public StoreTests(ITestOutputHelper output) { _out = output; }

    /// <summary>
    /// Called by LogIn before game.LogIn, so the game reads these rows at login; a test that adds
    /// its own rows with game.Table does so before opening the shop.
    /// </summary>
    private static void Tables(Game game)
    {
        game.Table("user_lvup", "[{\"level_id\":1,\"max_ap\":100,\"lvup_ap\":100,\"exp\":100}]");
        game.Table("item", "[{\"item_id\":8,\"item_name\":\"Faith\",\"rarity\":1},{\"item_id\":9,\"item_name\":\"Gold\",\"rarity\":1},{\"item_id\":11,\"item_name\":\"Friendship\",\"rarity\":1},{\"item_id\":101,\"item_name\":\"Potion\",\"description\":\"Heals\",\"rarity\":1,\"item_type\":1},"
            + "{\"item_id\":102,\"item_name\":\"Elixir\",\"description\":\"Heals all\",\"rarity\":3,\"item_type\":1}]");
        // The Items text names a reward in the reward list, and {0} left is filled with the
        // remaining stock, e.g. 2 left for goods 3.
        game.Table("text", "[{\"ID\":10200020,\"description\":\"Bought\"},{\"ID\":11700009,\"description\":\"Items\"},{\"ID\":11000002,\"description\":\"{0} left\"}]");
        // Stock 1 gives the mystery item's 1 left, and one purchase uses it up.
        game.Table("mystery_store", "[{\"goods_id\":7,\"goods_name\":\"Elixir\",\"stock\":1,\"goods_descriptiom\":\"A rare elixir\"}]");
        // parent_cate_id picks the shop: goods 1 and 2 (value 1) belong to the gold shop, goods 3
        // (3) to the friendship shop, goods 4 (2) to the faith shop and goods 5 (4) to the one
        // opened by OnRoleCoinClick, as the tests below show. Cost num is the unit price, e.g. 100
        // gold for goods 1.
        game.Table("store", "[{\"goods_id\":1,\"cate_id\":1,\"parent_cate_id\":1,\"sort\":1,\"goods_name\":\"Potion\",\"Reward\":[{\"type\":\"item\",\"id\":101,\"num\":1}],"
            + "\"Cost\":[{\"type\":\"gold\",\"id\":0,\"num\":100}],\"stock\":-1,\"stock_refresh_type\":0,\"enabled\":1},"
            + "{\"goods_id\":2,\"cate_id\":1,\"parent_cate_id\":1,\"sort\":2,\"goods_name\":\"Elixir\",\"Reward\":[{\"type\":\"item\",\"id\":102,\"num\":1}],"
            + "\"Cost\":[{\"type\":\"gold\",\"id\":0,\"num\":5000}],\"stock\":-1,\"stock_refresh_type\":0,\"enabled\":1},"
            + "{\"goods_id\":3,\"cate_id\":1,\"parent_cate_id\":3,\"sort\":1,\"goods_name\":\"Potion\",\"Reward\":[{\"type\":\"item\",\"id\":101,\"num\":1}],"
            + "\"Cost\":[{\"type\":\"friendly\",\"id\":0,\"num\":10}],\"stock\":2,\"stock_refresh_type\":0,\"enabled\":1},"
            + "{\"goods_id\":4,\"cate_id\":1,\"parent_cate_id\":2,\"sort\":1,\"goods_name\":\"Aria's dress\",\"Reward\":[{\"type\":\"skin\",\"id\":1001,\"num\":1}],"
            + "\"Cost\":[{\"type\":\"faith\",\"id\":0,\"num\":10}],\"stock\":1,\"stock_refresh_type\":0,\"enabled\":1},"
            + "{\"goods_id\":5,\"cate_id\":1,\"parent_cate_id\":4,\"sort\":2,\"goods_name\":\"Sword\",\"Reward\":[{\"type\":\"trump\",\"id\":2001,\"num\":1}],"
            + "\"Cost\":[{\"type\":\"faith\",\"id\":0,\"num\":1}],\"stock\":-1,\"stock_refresh_type\":0,\"enabled\":1}]");
    }

    // Logs in and opens the shop of a tag from StoreMainView as the player does from home.
    private StoreView OpenShop(Game game, System.Action<StoreMainView> click)
    {
        LogIn(game);
        game.View<HomeView>().OnClickShops();
        // The wait holds until both the shop main view and its Store/GoodsRecord request are
        // there, and the extra steps follow before a tag is tapped.
        Assert.True(game.RunUntil(() => game.View<StoreMainView>() != null && game.Requested("Store/GoodsRecord")), game.Log);
        game.RunUntil(() => false, 10);
        click(game.View<StoreMainView>());
        Assert.True(game.RunUntil(() => game.View<StoreView>() != null), game.Log);
        game.RunUntil(() => false, 10);
        var store = game.View<StoreView>();
        // The prefab wires its tab header to the view; the player then taps the first tab.
        store.TabControl.OnTabChange.AddListener(store.OnTabChanged);
        // The list controller is set on the open view itself, after the tab listener and before
        // the first tab is tapped, so the tap fills this list.
        store.Table = Game.List<VListController>(store, "Prefabs/Cell/StoreItemIcon", new Vector2(600, 1200));
        store.TabControl.OnHeadClick(0);
        game.RunUntil(() => false, 5);
        return store;
    }

    [Fact]
    public void GoldShopListsItsGoodsAndBuysOneWithGold()
    {
        using (var game = new Game("store"))
        {
            var store = OpenShop(game, m => m.OnGoldClick());
            foreach (var line in Debug.lines) _out.WriteLine(line);
            // Count shows the gold of the logged-in player, 1000 in the store data set.
            Assert.Equal("1000", store.Count.text);
            var cells = store.Table.GetUsedCells().OrderBy(c => c.Index).Cast<StoreItemIcon>().ToList();
            Assert.Equal(2, cells.Count);
            Assert.Equal("Elixir", cells[0].Name.text); // the higher sort first
            Assert.Equal("Potion", cells[1].Name.text);
            // The price is the Cost num of goods 1, 100 gold.
            Assert.Equal("100", cells[1].Price.text);

            cells[1].OnCellClick();
            Assert.True(game.RunUntil(() => game.View<BuyConfirmView>() != null), game.Log);
            game.RunUntil(() => false, 5);
            var buy = game.View<BuyConfirmView>();
            Assert.Equal("Potion", buy.Name.text);
            Assert.Equal("100", buy.Used.text);
            Assert.Equal("1000", buy.Have.text);
            buy.BtnOk.onClick.AddListener(buy.OnClikBuy); // wired by the prefab
            // The click goes through Button.OnPointerClick, which does nothing while the button is
            // disabled, so the enabled state the view sets is part of what these tests check.
            buy.BtnOk.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(game.RunUntil(() => game.View<BatchRewardListView>() != null), game.Log);
            Assert.True(game.Requested("Store/BuyGoods"));
            // Gold goes from 1000 to 900 after paying 100, and one item 101 arrives.
            Assert.Equal(900, PlayerModel.gold);
            Assert.Equal(1, ItemModel.GetCount(101));
            var rewards = game.View<BatchRewardListView>();
            // The reward list gets its grid only after the view opens; its first cell is named
            // from the Items text with count x1.
            rewards.Grid = Game.List<VListController>(rewards, "Prefabs/Cell/BatchRewardIcon", new Vector2(600, 1200));
            game.RunUntil(() => false, 3);
            var shown = rewards.Grid.GetUsedCells().Cast<BatchRewardIcon>().ToList();
            Assert.Equal("Items", shown[0].ResName.text);
            Assert.Equal("x1", shown[0].ResCount.text);
        }
    }

    // The tests share one process: a MonoSingleton destroyed when an earlier game ended stays marked dead,
    // where a newly started player would begin with it alive.
    private static void Revive<T>() where T : MonoSingleton<T>
    {
        // Sets the private static mAlive of MonoSingleton<T> to true by reflection; if that field
        // name changed, GetField would return null and the call would throw.
        typeof(MonoSingleton<T>).GetField("mAlive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
    }

    private static void LogIn(Game game)
    {
        // The three singletons are revived before the tables load and login runs.
        Revive<MysteryShopTime>();
        Revive<LanraLor>();
        Revive<AppBootStrap>();
        Tables(game);
        game.LogIn();
    }

    [Fact]
    public void MysteryShopOpensFromHomeAndSellsItsItem()
    {
        using (var game = new Game("store"))
        {
            LogIn(game);
            var home = game.View<HomeView>();
            // The mystery shop is already open after login, so its home button leads straight to
            // the view.
            Assert.True(ModelMgr.GetInstance().GetModel<MysteryShopData>().IsOpen);
            home.OnClickMysteryShop();
            Assert.True(game.RunUntil(() => game.View<MysteryShopView>() != null), game.Log);
            game.RunUntil(() => false, 5);
            var shop = game.View<MysteryShopView>();
            shop.ListController = Game.List<VListController>(shop, "Prefabs/Cell/MysteryShopItem", new Vector2(600, 1200));
            game.RunUntil(() => false, 3);
            var item = shop.ListController.GetUsedCells().Cast<MysteryShopItem>().Single();
            Assert.Equal("Elixir", item.Name.text);
            // The cost 200 comes from the server's answer, since the table row has none; 1 left is
            // the row's stock.
            Assert.Equal("200", item.Cost.text);
            Assert.Equal("1 left", item.Rest.text);

            item.OnCellClick();
            Assert.True(game.RunUntil(() => game.View<BuyConfirmView>() != null), game.Log);
            var buy = game.View<BuyConfirmView>();
            Assert.Equal("Elixir", buy.Name.text);
            Assert.Equal("A rare elixir", buy.Info.text);
            buy.BtnOk.onClick.AddListener(buy.OnClikBuy); // wired by the prefab
            buy.BtnOk.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(game.RunUntil(() => game.View<BatchRewardListView>() != null), game.Log);
            Assert.True(game.Requested("mystery/Buy"));
            // Gold drops from 1000 to 800, item 102 arrives, and with buyNum 1 against a stock of
            // 1 nothing is left to buy.
            Assert.Equal(800, PlayerModel.gold);
            Assert.Equal(1, ItemModel.GetCount(102));
            var bought = ModelMgr.GetInstance().GetModel<MysteryShopData>().ItemList.Single();
            Assert.Equal(1, bought.buyNum);
            Assert.False(ModelMgr.GetInstance().GetModel<MysteryShopData>().HaveCanBuyItem());
        }
    }

    [Fact]
    public void RechargeStoreListsProductsAndCreditsOnlyAPaymentTheChannelConfirms()
    {
        using (var game = new Game("store"))
        {
            LogIn(game);
            // The finally block puts the static channel-build flag back, so later tests in the
            // same process run as a non-channel build.
            try
            {
                // The faith "+" of the common top bar over the store.
                game.View<HomeView>().OnClickShops();
                Assert.True(game.RunUntil(() => game.View<StoreMainView>() != null && game.View<CommonTop>() != null), game.Log);
                game.View<CommonTop>().OnClickXinYangPlus();
                // The faith plus of the top bar opens the recharge store, which requests
                // Order/Product for its products.
                Assert.True(game.RunUntil(() => game.View<RechargeStoreView>() != null && game.Requested("Order/Product")), game.Log);
                game.RunUntil(() => false, 10);
                var store = game.View<RechargeStoreView>();
                store.Table = Game.List<VListController>(store, "Prefabs/Cell/StoreItemIcon", new Vector2(600, 1200));
                store.TabControl.OnTabChange.AddListener(store.OnTabChanged); // wired by the prefab
                store.TabControl.OnHeadClick(0);
                game.RunUntil(() => false, 3);
                var cell = store.Table.GetUsedCells().Cast<StoreItemIcon>().Single();
                Assert.Equal("60 Faith", cell.Name.text);
                // The expected price is formatted with the same {0:N} pattern, so it matches under
                // whatever culture the run uses.
                Assert.Equal(string.Format("￥ {0:N}", 6f), cell.RechargePriceText.text);

                cell.OnCellClick();
                Assert.True(game.RunUntil(() => game.View<RechargePurchaseView>() != null), game.Log);
                var purchase = game.View<RechargePurchaseView>();
                Assert.Equal("60 Faith", purchase.Name.text);
                Assert.Equal("A pouch of faith", purchase.Info.text);
                purchase.BtnOk.onClick.AddListener(purchase.OnBuyClikk); // wired by the prefab

                // Not a channel build: no order, the code's message.
                purchase.BtnOk.OnPointerClick(new PointerEventData(EventSystem.current));
                // No Order/GenerateOrder goes out, and the tip carries the code's own message
                // text, matched as it stands.
                game.RunUntil(() => false, 10);
                Assert.False(game.Requested("Order/GenerateOrder"));
                Assert.True(Game.Tip("#$8eba1af2$#"), game.Log);

                // A channel build: the order is made and handed to the channel's billing, which answers nothing (unpaid).
                LanraLor.IsChannelBuild = true;
                purchase.BtnOk.OnPointerClick(new PointerEventData(EventSystem.current));
                Assert.True(game.RunUntil(() => game.Requested("Order/GenerateOrder")), game.Log);
                // With no answer from billing there is no Order/OrderStatus and no reward, and the
                // purchase view stays open.
                game.RunUntil(() => false, 30);
                Assert.False(game.Requested("Order/OrderStatus"));
                Assert.Null(game.View<BatchRewardListView>());
                Assert.NotNull(game.View<RechargePurchaseView>());

                // The test's own call: the channel reports the order paid; the game checks it and shows the faith.
                LanraLor.Instance.Listener.SendMessage("_Callback", "{\"status\":1,\"channel\":0,\"funcID\":\"pay\",\"res\":{\"orderid\":\"o1\"}}");
                // The callback above reports status 1 for order o1 of the pay function; the game
                // then asks for Order/OrderStatus, closes the purchase view and shows 60 faith as
                // the reward.
                Assert.True(game.RunUntil(() => game.View<BatchRewardListView>() != null), game.Log);
                Assert.True(game.Requested("Order/OrderStatus"));
                Assert.Null(game.View<RechargePurchaseView>());
                var rewards = game.View<BatchRewardListView>();
                rewards.Grid = Game.List<VListController>(rewards, "Prefabs/Cell/BatchRewardIcon", new Vector2(600, 1200));
                game.RunUntil(() => false, 3);
                Assert.Equal("x60", rewards.Grid.GetUsedCells().Cast<BatchRewardIcon>().Single().ResCount.text);
            }
            finally
            {
                LanraLor.IsChannelBuild = false;
            }
        }
    }

    /// <summary>
    /// Clicks the first listed cell with the given name, waits for BuyConfirmView and wires its buy
    /// button; First throws if no such cell is listed.
    /// </summary>
    private static BuyConfirmView Choose(Game game, StoreView store, string name)
    {
        store.Table.GetUsedCells().Cast<StoreItemIcon>().First(c => c.Name.text == name).OnCellClick();
        Assert.True(game.RunUntil(() => game.View<BuyConfirmView>() != null), game.Log);
        game.RunUntil(() => false, 3);
        var buy = game.View<BuyConfirmView>();
        buy.BtnOk.onClick.AddListener(buy.OnClikBuy); // wired by the prefab
        return buy;
    }

    [Fact]
    public void TooLittleGoldLeavesTheBuyButtonOffAndTheServersRefusalShowsItsMessage()
    {
        using (var game = new Game("store"))
        {
            var store = OpenShop(game, m => m.OnGoldClick());
            var buy = Choose(game, store, "Elixir");
            Assert.Equal("5000", buy.Used.text);
            Assert.Equal("1000", buy.Have.text);
            // Goods 2 costs 5000 against 1000 gold, so the view disables its buy button and the
            // click sends no Store/BuyGoods.
            Assert.False(buy.BtnOk.enabled);
            buy.BtnOk.OnPointerClick(new PointerEventData(EventSystem.current));
            game.RunUntil(() => false, 20);
            Assert.False(game.Requested("Store/BuyGoods"));
            Assert.Equal(1000, PlayerModel.gold);
        }
        // A second game in the same test, on the store-refused data set.
        using (var game = new Game("store-refused"))
        {
            // The client let the purchase through (the gold it knew of was enough); the server refuses it.
            var store = OpenShop(game, m => m.OnGoldClick());
            var buy = Choose(game, store, "Potion");
            Assert.True(buy.BtnOk.enabled);
            buy.BtnOk.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
            game.RunUntil(() => false, 3);
            // The refusal text is looked for among all of the alert's Text children, inactive ones
            // included; gold, items and the stock record of goods 1 stay as before.
            Assert.Contains(game.View<AlertView>().GetComponentsInChildren<Text>(true), t => t.text == "Not enough gold");
            Assert.Equal(1000, PlayerModel.gold);
            Assert.Equal(0, ItemModel.GetCount(101));
            Assert.Null(game.View<BatchRewardListView>());
            Assert.Equal(0, UserModel<StoreModel, StoreConfig>.Get("1").cur);
        }
    }

    // A skin's confirm names the skin and tells its role (the game's skin 1001 and role 1001), as a reward's does.
    [Fact]
    public void ASkinsConfirmTellsItsRole()
    {
        using (var game = new Game("store"))
        {
            // Goods 4 is skin 1001 for 10 faith; the confirm shows the role's name and description
            // rather than the goods name.
            var buy = Choose(game, OpenShop(game, m => m.OnFaithClick()), "Aria's dress");
            Assert.Equal("Aria", buy.Name.text);
            Assert.Equal("A swordswoman", buy.Info.text);
            Assert.Equal("10", buy.Used.text);
        }
    }

    // Back in MainScene from the story of a memory bought in the store, its shop opens once; from one bought in the
    // mystery shop that closed meanwhile, home opens.
    [Fact]
    public void BackFromAShopsStoryItsShopOpensOnceOrHomeWhenItClosed()
    {
        using (var game = new Game("store"))
        {
            LogIn(game);
            // The switch state is set before SwitchScene; arriving in MainScene from StoreToAvg
            // opens StoreView and resets the state to Normal.
            NavigateController.SwitchState = SceneSwitchState.StoreToAvg;
            NavigateController.SwitchScene<MainScene>();
            Assert.True(game.RunUntil(() => game.View<StoreView>() != null, 600), game.Log);
            Assert.Equal(SceneSwitchState.Normal, NavigateController.SwitchState);

            // With the mystery shop disabled, MysteryShopToAvg leads to HomeView instead, and the
            // state is again reset to Normal.
            ModelMgr.GetInstance().GetModel<MysteryShopData>().Disable();
            NavigateController.SwitchState = SceneSwitchState.MysteryShopToAvg;
            NavigateController.SwitchScene<MainScene>();
            Assert.True(game.RunUntil(() => game.View<HomeView>() != null, 600), game.Log);
            Assert.Equal(SceneSwitchState.Normal, NavigateController.SwitchState);
        }
    }

    // Two of a card whose role the player lacks: the first is the card, the second comes as the role's shards (Decompose).
    [Fact]
    public void TwoCardsOfAMissingRoleShowTheSecondAsShards()
    {
        using (var game = new Game("store"))
        {
            // Role 1001's Decompose turns a duplicate into 5 of item 101, the count the trump
            // result shows as x5.
            game.Table("role", "[{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"element\":1,\"skin_default\":1001,\"SkillIds\":[],"
                + "\"role_bup\":0,\"Decompose\":[{\"type\":\"item\",\"id\":101,\"num\":5}]}]");
            var buy = Choose(game, OpenShop(game, m => m.OnRoleCoinClick()), "Sword");
            buy.CountInput.onValueChanged.AddListener(buy.InputChange); // wired by the prefab
            // Setting the text fires InputChange through the listener added above, so two of goods
            // 5 are bought.
            buy.CountInput.text = "2";
            buy.BtnOk.OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(game.RunUntil(() => game.View<BatchRewardListView>() != null), game.Log);
            game.View<BatchRewardListView>().OnCloseClick(); // the answer's rewards first
            Assert.True(game.RunUntil(() => game.View<BuyTrumpResultView>() != null), game.Log);
            Assert.Equal("x5", game.View<BuyTrumpResultView>().itemIcon.Count.text);
        }
    }

    [Fact]
    public void EachShopShowsOnlyItsTagsGoodsAndTheBuyCountStopsAtTheStock()
    {
        using (var game = new Game("store"))
        {
            var store = OpenShop(game, m => m.OnFriendClick());
            var cells = store.Table.GetUsedCells().Cast<StoreItemIcon>().ToList();
            Assert.Single(cells);
            Assert.Equal("10", cells[0].Price.text);
            // Only goods 3 belongs to this shop; its price is 10 friendship and the header shows
            // 0.
            Assert.Equal("0", store.Count.text); // the player's friendship points

            var buy = Choose(game, store, "Potion");
            // Stock 2 fills the {0} left text.
            Assert.Equal("2 left", buy.RestTimeTip.text);
            buy.CountInput.onValueChanged.AddListener(buy.InputChange); // wired by the prefab
            buy.CountInput.text = "5";
            // Typing 5 is clamped to the stock of 2, and the total is 2 × 10 = 20.
            Assert.Equal("2", buy.CountInput.text);
            Assert.Equal("20", buy.Used.text);
            Assert.False(buy.BtnOk.enabled); // no friendship points
        }
    }
}
