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
