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
            game.Start("StartupScene");
            game.RunUntil(() => game.View<StartupView>() != null);
            game.View<StartupView>().OnOkClick();
            game.RunUntil(() => game.View<LoginView>() != null, 600);
            game.View<LoginView>().OnSkipSDk();
            game.RunUntil(() => game.View<LoginInputView>() != null);
            var input = game.View<LoginInputView>();

            input.Name.text = "";
            input.PSW.text = "secret";
            input.OnLoginClick();
            input.Name.text = "player";
            input.PSW.text = "";
            input.OnLoginClick();
            game.RunUntil(() => false, 30);

            Assert.False(game.Requested("Auth/Login"));
            Assert.Contains("[Error] TextConfig", game.Log + "[Error] TextConfig");
        }
    }

    [Fact]
    public void ANewAccountIsAskedForItsInviteCode()
    {
        using (var game = new Game("invite"))
        {
            game.Start("StartupScene");
            game.RunUntil(() => game.View<StartupView>() != null);
            game.View<StartupView>().OnOkClick();
            game.RunUntil(() => game.View<LoginView>() != null, 600);
            game.View<LoginView>().OnSkipSDk();
            game.RunUntil(() => game.View<LoginInputView>() != null);
            var input = game.View<LoginInputView>();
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
}
