using Xunit;

// Login: the account screen, Auth/Login, then into the game.
public class LoginTests
{
    [Fact]
    public void AccountLoginLeadsIntoMainScene()
    {
        using (var game = new Game())
        {
            game.Start("StartupScene");
            game.RunUntil(() => game.View<StartupView>() != null);
            game.View<StartupView>().OnOkClick();
            Assert.True(game.RunUntil(() => game.View<LoginView>() != null, 600));

            game.View<LoginView>().OnSkipSDk();
            Assert.True(game.RunUntil(() => game.View<LoginInputView>() != null));
            var input = game.View<LoginInputView>();
            input.Name.text = "player";
            input.PSW.text = "secret";
            input.OnLoginClick();

            Assert.True(game.RunUntil(() => game.View<HomeView>() != null, 900), game.Log + "\nREQ: " + string.Join(",", game.Server.Requests.ConvertAll(r => r.Key)) + "\nVIEWS: " + string.Join(",", System.Linq.Enumerable.Select(UnityEngine.Object.FindObjectsOfType<ViewController>(), v => v.ViewName + (v.isActiveAndEnabled ? "" : "(off)"))));
            Assert.True(game.Requested("Auth/Login"));
        }
    }
}
