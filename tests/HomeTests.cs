/*
 * Tests that drive the running game through Game, each in its own using block so that its server
 * and temporary data folder are removed when it ends. Each test logs in as a player does, then
 * calls the game's own entry points (AlertHelper, ItemConfig.OpenInfoView) or a view's click
 * handler, and waits frame by frame with RunUntil until the expected view is active. Config tables
 * the test relies on are written with Table before LogIn, so they are in the data folder before
 * the game starts. The held amounts checked here (1000 gold, 100 of Hun) come from the server data
 * that Game copies.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Home: after login MainScene opens HomeView, whose top bar shows the player from PlayerModel.
public class HomeTests
{
    /// <summary>
    /// Once LogIn returns, HomeView is active, but its top bar may appear a few frames later, so
    /// the test waits for it separately.
    /// </summary>
    [Fact]
    public void HomeTopShowsThePlayersNameLevelAndCurrencies()
    {
        using (var game = new Game())
        {
            game.LogIn();
            Assert.True(game.RunUntil(() => game.View<HomeTopView>() != null), game.Log);

            var top = game.View<HomeTopView>();
            // Each field is compared as displayed text, so the currencies are checked as strings
            // ("1000"), not as numbers.
            Assert.Equal("Player", top.PlayerName.text);
            Assert.Equal("1000", top.Gold.text);
            Assert.Equal("100", top.Hun.text);
        }
    }
}

// An item's info: an item icon's click (ItemConfig.OpenInfoView) lists where to get it in MaterialView, reachable
// sources first; an item with no source shows CommonPropInfoView with what the player holds.
public class ItemInfoTests
{
    [Fact]
    public void AnItemsSourcesAreListedReachableFirstAndOneWithoutSourcesShowsItsInfo()
    {
        // "home-item" makes Game lay tests/data/home-item over the server data, which decides what
        // the player holds and which sources are reachable.
        using (var game = new Game("home-item"))
        {
            // Two buildings, 300 and 301, that the Flour row's two Source entries name through
            // their values.
            game.Table("building", "[{\"build_id\":300,\"build_name\":\"Mill\",\"Space\":[1,1]},{\"build_id\":301,\"build_name\":\"Farm\",\"Space\":[1,1]}]");
            // Flour lists Mill (300) before Farm (301), while Salt has an empty Source list, which
            // sends it down the other branch of OpenInfoView.
            game.Table("item", "[{\"item_id\":20,\"item_name\":\"Flour\",\"description\":\"Ground wheat\",\"Source\":["
                + "{\"sourceType\":1,\"values\":[300]},{\"sourceType\":1,\"values\":[301]}]},"
                + "{\"item_id\":21,\"item_name\":\"Salt\",\"description\":\"From the sea\",\"Source\":[]}]");
            // as the screen's prefab holds it: a list of ItemFromCell rows, whose jump button and tip the cell sets
            var prefab = UnityEngine.Resources.Load<UnityEngine.GameObject>("Prefabs/View/MaterialView").GetComponent<MaterialView>();
            // The MaterialView prefab is changed before LogIn, so every MaterialView made from it
            // afterwards has a vertical list of ItemFromCell rows 658 by 600 in size.
            prefab.Grid = Game.List<VListController>(prefab, "Prefabs/Cell/ItemFromCell", new UnityEngine.Vector2(658, 600));
            // The cell prefab is given three empty SpriteInfo entries before any row is made from
            // it.
            prefab.Grid.CellPrefab.GetComponent<ItemFromCell>().TypeSprites = new SpriteInfo[3];
            game.LogIn();

            // OpenInfoView is called directly on the config row, as an item icon's click would
            // call it.
            ConfigModel<ItemConfig>.Get(20).OpenInfoView();
            Assert.True(game.RunUntil(() => game.View<MaterialView>() != null), game.Log);
            var view = game.View<MaterialView>();
            // The list lays out its cells over the next frames, so five frames pass before the
            // rows are read.
            game.RunUntil(() => false, 5);
            // GetUsedCells is ordered by Index so the rows are read in their shown order, top to
            // bottom.
            var rows = view.Grid.GetUsedCells().OrderBy(c => c.Index).Cast<ItemFromCell>().ToArray();
            Assert.Equal("Flour", view.ItemName.text);
            // Farm comes first although the table lists Mill first, so the order comes from
            // reachability, not from the table.
            Assert.Equal(new[] { "Farm", "Mill" }, rows.Select(r => r.SubfromText.text));
            // Only the reachable row's jump button is enabled, while the unreachable row shows its
            // OpenTip instead, giving true/false and false/true for Farm then Mill.
            Assert.Equal(new[] { true, false }, rows.Select(r => r.JumpBtn.enabled));
            Assert.Equal(new[] { false, true }, rows.Select(r => r.OpenTip.activeSelf));

            // MaterialView is closed first, so the next RunUntil waits on CommonPropInfoView
            // alone.
            view.OnCloseClick();
            ConfigModel<ItemConfig>.Get(21).OpenInfoView();
            Assert.True(game.RunUntil(() => game.View<CommonPropInfoView>() != null), game.Log);
            var info = game.View<CommonPropInfoView>();
            // "4" is the count of item 21 held, taken from the test's server data.
            Assert.Equal(new[] { "Salt", "From the sea", "4" }, new[] { info.Name.text, info.DesText.text, info.Count.text });
        }
    }
}

// Common dialogs: AlertHelper asks through AlertView and runs the answer the player clicks.
public class DialogTests
{
    [Fact]
    public void AskRunsOkOrCancelAsClickedAndCloses()
    {
        using (var game = new Game())
        {
            game.LogIn();
            bool ok = false, cancel = false;

            // The OK callback sets ok to true.
            AlertHelper.Ask("Leave?", () => ok = true, () => cancel = true);
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
            game.View<AlertView>().OnClickOk();
            Assert.True(game.RunUntil(() => game.View<AlertView>() == null), game.Log);
            Assert.True(ok);
            Assert.False(cancel);

            // This time the OK callback sets ok back to false, so ok staying true after the cancel
            // click shows that only the cancel callback ran.
            AlertHelper.Ask("Leave?", () => ok = false, () => cancel = true);
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
            game.View<AlertView>().OnClickCancel();
            Assert.True(game.RunUntil(() => game.View<AlertView>() == null), game.Log);
            Assert.True(ok);
            Assert.True(cancel);
        }
    }
}

// Reward and cost dialogs: AlertHelper opens AlertRewardView with the rewards, or with a cost and what is held.
public class RewardCostDialogTests
{
    /// <summary>
    /// The returned Game is not disposed here; each caller wraps it in a using block. Text 10200099
    /// is the format that the cost dialog's shortage message fills with the currency or item name.
    /// </summary>
    private static Game LoggedIn()
    {
        var game = new Game();
        game.Table("text", "[{\"ID\":10200099,\"description\":\"Not enough {0}\"}]");
        game.LogIn();
        return game;
    }

    /// <summary>
    /// Waits up to 300 frames for the dialog and fails with the game's log if it does not appear.
    /// </summary>
    private static AlertRewardView Dialog(Game game)
    {
        Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null), game.Log);
        return game.View<AlertRewardView>();
    }

    [Fact]
    public void RewardDialogShowsEachRewardAndConfirmCloses()
    {
        using (var game = LoggedIn())
        {
            bool confirmed = false;
            var rewards = new List<RewardModel>
            {
                new RewardModel { type = RewardType.gold, num = 100 },
                new RewardModel { type = RewardType.soul, num = 5 },
            };
            AlertHelper.OpenReward(rewards, "Rewards", () => confirmed = true);

            var view = Dialog(game);
            Assert.Equal("Rewards", view.TitleText.text);
            var counts = view.LoginRewardItem.GetComponentsInChildren<ItemIconNew>()
                .Select(i => i.Count.text).ToArray();
            // One ItemIconNew per reward, in list order, each count written with an "x" before it.
            Assert.Equal(new[] { "x100", "x5" }, counts);

            view.OnClickOk();
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() == null), game.Log);
            Assert.True(confirmed);
        }
    }

    [Fact]
    public void CostDialogShowsTheCostAndWhatIsHeld()
    {
        using (var game = LoggedIn())
        {
            bool ok = false;
            AlertHelper.OpenUsedCost("Draw", "Spend gold", new Cost { CRUnit.Gold(500) }, () => ok = true);

            var view = Dialog(game);
            Assert.Equal("Draw", view.TitleText.text);
            Assert.True(view.CurrencyCostItem.gameObject.activeSelf);
            Assert.Equal("Spend gold", view.CurrencyCostItem.UsedMsg.text);
            Assert.Equal("500", view.CurrencyCostItem.Used.text);
            // HaveCount shows the 1000 gold held; because 1000 covers the 500 asked, it is not
            // coloured and Tips stays empty.
            Assert.Equal("1000", view.CurrencyCostItem.HaveCount.text);
            Assert.Equal("", view.Tips.text);

            view.OnClickOk();
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() == null), game.Log);
            Assert.True(ok);
        }
    }

    [Fact]
    public void TooLittleIsMarkedRedWithTheCodesMessage()
    {
        using (var game = LoggedIn())
        {
            // gold: 1000 held, 5000 asked
            AlertHelper.OpenUsedCost("Draw", "Spend gold", new Cost { CRUnit.Gold(5000) }, () => { });
            var view = Dialog(game);
            // 1000 held against 5000 asked, so the held amount is wrapped in a red colour tag and
            // Tips reads "Not enough {0}" filled with the gold's name, "Gold".
            Assert.Equal("<color=#FF0000>1000</color>", view.CurrencyCostItem.HaveCount.text);
            Assert.Equal("<color=red>Not enough Gold</color>", view.Tips.text);
            view.OnClickCancel();
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() == null), game.Log);

            // an item (none held) goes to the prop row, with its icon
            var soup = new CRUnit { type = CRUnit.Type.item, id = 501, num = 1 };
            // An item cost (type item, id 501) goes to PropCostItem instead of CurrencyCostItem,
            // and its name in the message comes from the game's own item table.
            AlertHelper.OpenUsedCost("Cook", "Use the cookbook", new Cost { soup }, () => { });
            view = Dialog(game);
            Assert.True(view.PropCostItem.gameObject.activeSelf);
            Assert.True(view.PropCostItem.Icon.gameObject.activeSelf);
            Assert.Equal("1", view.PropCostItem.Used.text);
            Assert.Equal("<color=#FF0000>0</color>", view.PropCostItem.HaveCount.text);
            Assert.Equal("<color=red>Not enough Soup cookbook</color>", view.Tips.text);
        }
    }
}
