using Xunit;

// The start: StartupScene, the local server's address, the update check, the login screen.
public class StartTests
{
    [Fact]
    public void StartupReachesTheLoginScreenThroughTheUpdateCheck()
    {
        using (var game = new Game())
        {
            game.Start("StartupScene");
            Assert.True(game.RunUntil(() => game.View<StartupView>() != null));

            game.View<StartupView>().OnOkClick();

            Assert.True(game.RunUntil(() => game.View<LoginView>() != null, 600));
            Assert.True(game.Requested(""));
            Assert.Equal(game.Server.Url, Request.URL);
            Assert.Equal(1, UpdateModel.Server.CDNVersion);
        }
    }
}
