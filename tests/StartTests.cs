/*
 * Starts the game from StartupScene against the local server and follows the update check. A good
 * answer leads on to LoginView. A version-error answer stops on UpdateView under a busy alert,
 * whose OK brings back a new StartupView so that its OK sends the check again.
 */
using System.Linq;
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
            // The update check is the request recorded under the empty route; afterwards
            // Request.URL is the local server's address and the CDN version 1 comes from its
            // answer.
            Assert.True(game.Requested(""));
            Assert.Equal(game.Server.Url, Request.URL);
            Assert.Equal(1, UpdateModel.Server.CDNVersion);
        }
    }

    [Fact]
    public void AFailedVersionCheckStaysOnTheUpdateScreenAndOkAsksAgain()
    {
        using (var game = new Game("start-version-error"))
        {
            game.Start("StartupScene");
            Assert.True(game.RunUntil(() => game.View<StartupView>() != null));
            game.View<StartupView>().OnOkClick();

            Assert.True(game.RunUntil(() => game.View<AlertView>() != null && game.View<AlertView>().MsgText.text == "Server busy", 600), game.Log);
            game.RunUntil(() => false, 60);
            Assert.NotNull(game.View<UpdateView>());
            Assert.NotNull(game.View<AlertView>());
            Assert.Null(game.View<LoginView>());

            var start = game.View<StartupView>();
            game.View<AlertView>().OnClickOk();
            // The new StartupView is told apart from the first by reference, so a view merely left
            // open would not pass.
            Assert.True(game.RunUntil(() => game.View<StartupView>() != null && game.View<StartupView>() != start), game.Log);
            game.View<StartupView>().OnOkClick();
            Assert.True(game.RunUntil(() => { lock (game.Server.Requests) return game.Server.Requests.Count(r => r.Key == "") == 2; }, 600), game.Log);
            // stopped again, on the alert
            Assert.True(game.RunUntil(() => AssetUpdateHelper.UpdateState == AssetUpdateState.None && game.View<AlertView>() != null, 600), game.Log);
        }
    }
}
