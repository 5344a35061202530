using Xunit;

// Login: the account screen, Auth/Login, then into the game.
public class LoginTests
{
    [Fact]
    public void AccountLoginLeadsIntoMainScene()
    {
        using (var game = new Game())
        {
            game.LogIn("player", "secret");

            Assert.True(game.Requested("Auth/Login"));
            Assert.True(game.Requested("User/IntoGame"));
        }
    }

    [Fact]
    public void EmptyNameOrPasswordIsRefusedWithTheCodesMessage()
    {
        using (var game = new Game())
        {
            game.Table("text", "[{\"ID\":11900001,\"description\":\"Enter a name\"},{\"ID\":10200023,\"description\":\"Enter a password\"}]");
            var input = AccountScreen(game);

            input.Name.text = "";
            input.PSW.text = "secret";
            input.OnLoginClick();
            Assert.True(game.RunUntil(() => Game.Tip("Enter a name")));
            input.Name.text = "player";
            input.PSW.text = "";
            input.OnLoginClick();
            Assert.True(game.RunUntil(() => Game.Tip("Enter a password")));

            Assert.False(game.Requested("Auth/Login"));
        }
    }

    [Fact]
    public void ANewAccountIsAskedForItsInviteCode()
    {
        using (var game = new Game("invite"))
        {
            var input = AccountScreen(game);
            input.Name.text = "newcomer";
            input.PSW.text = "secret";
            input.OnLoginClick();

            Assert.True(game.RunUntil(() => game.View<LoginInviteCodeView>() != null, 600), game.Log);
            var invite = game.View<LoginInviteCodeView>();
            invite.OnInviteClick();
            game.RunUntil(() => false, 20);
            Assert.False(game.Requested("Auth/InputInvite"));

            invite.CodeoInput.text = "ABCD";
            invite.OnInviteClick();
            Assert.True(game.RunUntil(() => LoginRequest.loginState == LoginState.SetNickName), game.Log);
            Assert.True(game.Requested("Auth/InputInvite"));
        }
    }

    // from the start screen to the account screen, as a player goes there
    private static LoginInputView AccountScreen(Game game)
    {
        game.Start("StartupScene");
        game.RunUntil(() => game.View<StartupView>() != null);
        game.View<StartupView>().OnOkClick();
        game.RunUntil(() => game.View<LoginView>() != null, 600);
        game.View<LoginView>().OnSkipSDk();
        game.RunUntil(() => game.View<LoginInputView>() != null);
        return game.View<LoginInputView>();
    }

    private static bool PageRead()
    {
        return AVG.Config.Parser.WaitType == AVG.WaitStopType.WaitClearPage;
    }

    [Fact]
    public void ANewPlayerNamesThemselfInThePrologueAndGoesIntoMainScene()
    {
        using (var game = new Game("login-nickname"))
        {
            game.Table("text", "[{\"ID\":10200024,\"description\":\"Enter a nickname\"},{\"ID\":10200001,\"description\":\"Not allowed\"}]");
            var input = AccountScreen(game);
            input.Name.text = "newcomer";
            input.PSW.text = "secret";
            input.OnLoginClick();

            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead(), 900), game.Log);
            Assert.Equal("Scenario/prologue", game.View<YLAVGView>().CurrentStorage);
            game.View<YLAVGView>().Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(() => game.View<NickNameView>() != null), game.Log);
            var view = game.View<NickNameView>();

            view.SetNickName();
            Assert.True(game.RunUntil(() => Game.Tip("Enter a nickname")));
            view.NickNameInput.text = "a badword";
            view.SetNickName();
            Assert.True(game.RunUntil(() => Game.Tip("Not allowed")));
            Assert.False(game.Requested("Auth/SetNickname"));

            view.NickNameInput.text = "Captain";
            view.SetNickName();
            Assert.True(game.RunUntil(() => game.View<NickNameView>() == null && PageRead(), 900), game.Log);
            lock (game.Server.Requests) Assert.Contains(game.Server.Requests, r => r.Key == "Auth/SetNickname" && r.Value.Contains("nickname=Captain"));
            Assert.True(game.Requested("User/IntoGame"));
            Assert.Equal(1, UserModel<GuideModel, GuideConfig>.User.GuideType);
            game.View<YLAVGView>().Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(() => game.View<HomeView>() != null, 900), game.Log);
        }
    }
}
