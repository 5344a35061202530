using System.Collections.Generic;
using System.Linq;
using Xunit;

// Home: after login MainScene opens HomeView, whose top bar shows the player from PlayerModel.
public class HomeTests
{
    [Fact]
    public void HomeTopShowsThePlayersNameLevelAndCurrencies()
    {
        using (var game = new Game())
        {
            game.LogIn();
            Assert.True(game.RunUntil(() => game.View<HomeTopView>() != null), game.Log);

            var top = game.View<HomeTopView>();
            Assert.Equal("Player", top.PlayerName.text);
            Assert.Equal("1000", top.Gold.text);
            Assert.Equal("100", top.Hun.text);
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

            AlertHelper.Ask("Leave?", () => ok = true, () => cancel = true);
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
            game.View<AlertView>().OnClickOk();
            Assert.True(game.RunUntil(() => game.View<AlertView>() == null), game.Log);
            Assert.True(ok);
            Assert.False(cancel);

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
    private static Game LoggedIn()
    {
        var game = new Game();
        game.Table("text", "[{\"ID\":10200099,\"description\":\"Not enough {0}\"}]");
        game.LogIn();
        return game;
    }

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
            Assert.Equal("<color=#FF0000>1000</color>", view.CurrencyCostItem.HaveCount.text);
            Assert.Equal("<color=red>Not enough Gold</color>", view.Tips.text);
            view.OnClickCancel();
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() == null), game.Log);

            // an item (none held) goes to the prop row, with its icon
            var soup = new CRUnit { type = CRUnit.Type.item, id = 501, num = 1 };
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
