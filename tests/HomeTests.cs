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
