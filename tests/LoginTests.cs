/*
 * Drives the login flow end to end through the Game harness. Each test starts a Game, some with a
 * named server scenario, and walks the screens by calling the views' own click handlers. It then
 * advances with RunUntil and checks the server's recorded requests, the tips and the views on
 * screen. LoginScreen and AccountScreen are the shared path: start screen, then login screen, then
 * the account screen with the channel SDK skipped. On2144Pc wraps the PC channel path. Channel
 * tests set the static LanraLor.IsChannelBuild and plug in ChannelPlugin, so they reset those
 * statics in finally blocks to keep them from reaching later tests.
 */
using System.Linq;
using DrariRo.ChannelSDK;
using UnityEngine;
using Xunit;

// Login: the account screen, Auth/Login, the invite code, the new player's name in the prologue, then into the game;
// a channel build signs in through its SDK (or the 2144 service on PC), and switching account leads back to LoginScene.
public class LoginTests
{
    [Fact]
    public void AccountLoginLeadsIntoMainScene()
    {
        using (var game = new Game())
        {
            game.LogIn("player@example.com", "secret");

            // The form body shows the name is URL-encoded, with the @ sent as %40, and the login
            // goes on to the request that enters the game.
            Assert.Contains("username=player%40example.com&password=secret", Sent(game, "Auth/Login"));
            Assert.True(game.Requested("User/IntoGame"));
        }
    }

    [Fact]
    public void EmptyNameOrPasswordIsRefusedWithTheCodesMessage()
    {
        using (var game = new Game())
        {
            // The text table gives the two message IDs readable descriptions, so the tips can be
            // matched by their text rather than by ID.
            game.Table("text", "[{\"ID\":11900001,\"description\":\"Enter a name\"},{\"ID\":10200023,\"description\":\"Enter a password\"}]");
            var input = AccountScreen(game);

            input.Name.text = "";
            input.PSW.text = "secret";
            // An empty name is refused on the client; the password check only matters once a name
            // is present.
            input.OnLoginClick();
            Assert.True(game.RunUntil(() => Game.Tip("Enter a name")));
            input.Name.text = "player";
            input.PSW.text = "";
            input.OnLoginClick();
            Assert.True(game.RunUntil(() => Game.Tip("Enter a password")));

            // Neither refused click reached the server.
            Assert.False(game.Requested("Auth/Login"));
        }
    }

    [Fact]
    public void ANewAccountIsAskedForItsInviteCode()
    {
        // The string passed to Game picks a server scenario; here the login answer asks this
        // account for an invite code.
        using (var game = new Game("invite"))
        {
            var input = AccountScreen(game);
            input.Name.text = "newcomer@example.com";
            input.PSW.text = "secret";
            input.OnLoginClick();

            // The larger limit leaves room for the login round trip and the invite view to open.
            Assert.True(game.RunUntil(() => game.View<LoginInviteCodeView>() != null, 600), game.Log);
            var invite = game.View<LoginInviteCodeView>();
            // Clicking with the code field still empty must send nothing. The next line only runs
            // 20 steps, so any request would have had time to go out.
            invite.OnInviteClick();
            game.RunUntil(() => false, 20);
            Assert.False(game.Requested("Auth/InputInvite"));

            invite.CodeoInput.text = "ABCD";
            invite.OnInviteClick();
            // Once the code is accepted, the login state moves on to setting a nickname, which is
            // the prologue path of the nickname test.
            Assert.True(game.RunUntil(() => LoginRequest.loginState == LoginState.SetNickName), game.Log);
            Assert.True(game.Requested("Auth/InputInvite"));
        }
    }

    [Fact]
    public void AFailedRequestIdSendsThePlayerBackToTheStart()
    {
        using (var game = new Game("login-requestid-error"))
        {
            var input = AccountScreen(game);
            input.Name.text = "player@example.com";
            input.PSW.text = "secret";
            input.OnLoginClick();

            // LoginView's Error_Common_GetRequestId: its own alert, whose OK starts again
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null && game.View<AlertView>().MsgText.text == "#$80bcd21b$#"), game.Log);
            // OK on this alert returns to the start screen. Auth/Login is never sent because the
            // request ID step failed before it.
            game.View<AlertView>().OnClickOk();
            Assert.True(game.RunUntil(() => game.View<StartupView>() != null), game.Log);
            Assert.False(game.Requested("Auth/Login"));
        }
    }

    // from the start screen to the login screen, as a player goes there
    private static LoginView LoginScreen(Game game)
    {
        game.Start("StartupScene");
        game.RunUntil(() => game.View<StartupView>() != null);
        game.View<StartupView>().OnOkClick();
        // Loading the login scene can take many steps, hence the raised limit.
        Assert.True(game.RunUntil(() => game.View<LoginView>() != null, 600), game.Log);
        return game.View<LoginView>();
    }

    // on to the account screen (no channel SDK)
    private static LoginInputView AccountScreen(Game game)
    {
        // OnSkipSDk bypasses channel sign-in and opens the plain account form.
        LoginScreen(game).OnSkipSDk();
        game.RunUntil(() => game.View<LoginInputView>() != null);
        game.RunUntil(() => false, 2); // its Start fills in the account last used
        return game.View<LoginInputView>();
    }

    /// <summary>
    /// True once the scenario parser waits for the player to clear the page, which means the
    /// current text is fully shown and waiting for a touch.
    /// </summary>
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
            input.Name.text = "newcomer@example.com";
            input.PSW.text = "secret";
            input.OnLoginClick();

            // The prologue must be loaded and its first page fully shown before the touch below
            // counts.
            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead(), 900), game.Log);
            Assert.Equal("Scenario/prologue", game.View<YLAVGView>().CurrentStorage);
            // The touch moves the scenario past the page to the point where the player is asked
            // for a name.
            game.View<YLAVGView>().Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(() => game.View<NickNameView>() != null), game.Log);
            var view = game.View<NickNameView>();
            // Two steps let the view's Start install the input validator that the next lines call.
            game.RunUntil(() => false, 2);
            Assert.Equal('\0', view.NickNameInput.onValidateInput("", 0, '\uD83D')); // no emoji in a name
            Assert.Equal('C', view.NickNameInput.onValidateInput("", 0, 'C'));

            // An empty name and a filtered word are both caught before any request, as checked
            // below.
            view.SetNickName();
            Assert.True(game.RunUntil(() => Game.Tip("Enter a nickname")));
            view.NickNameInput.text = "a badword";
            view.SetNickName();
            Assert.True(game.RunUntil(() => Game.Tip("Not allowed")));
            Assert.False(game.Requested("Auth/SetNickname"));

            view.NickNameInput.text = "Captain";
            view.SetNickName();
            // The name view closes and the scenario reaches its next readable page only after the
            // nickname request and the entry into the game.
            Assert.True(game.RunUntil(() => game.View<NickNameView>() == null && PageRead(), 900), game.Log);
            // The request list is locked here the same way Sent reads it.
            lock (game.Server.Requests) Assert.Contains(game.Server.Requests, r => r.Key == "Auth/SetNickname" && r.Value.Contains("nickname=Captain"));
            Assert.True(game.Requested("User/IntoGame"));
            // Entering from the prologue sets the guide type to 1.
            Assert.Equal(1, UserModel<GuideModel, GuideConfig>.User.GuideType);
            game.View<YLAVGView>().Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(() => game.View<HomeView>() != null, 900), game.Log);
        }
    }

    // the channel's native plugin as a channel build holds it: it tells its channel and whether it has a function,
    // keeps the calls and signs no one in
    private class ChannelPlugin : LanraLorImpl
    {
        /// <summary>
        /// Returned by CallPluginR for the channel query.
        /// </summary>
        public int Channel;
        /// <summary>
        /// Returned for every function-support query, whichever function is asked about.
        /// </summary>
        public bool Supports;
        /// <summary>
        /// Names of the plugin functions called, in call order; the arguments are not kept.
        /// </summary>
        public System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();

        public override void CallPlugin(string methodName, params object[] args)
        {
            Calls.Add(methodName);
        }

        /// <summary>
        /// The (T)(object) casts unbox, so T must be exactly bool for the support query and int for
        /// the channel query. Any other name returns default(T), for example null for a string.
        /// </summary>
        public override T CallPluginR<T>(string methodName, params object[] args)
        {
            if (methodName == FuncConstants.Func_IsFuncSupported) return (T)(object)Supports;
            return methodName == FuncConstants.Func_GetChannel ? (T)(object)Channel : default(T);
        }
    }

    /// <summary>
    /// Returns the body of the most recent request on the route. Last throws when there is none,
    /// which fails the calling test.
    /// </summary>
    private static string Sent(Game game, string route)
    {
        lock (game.Server.Requests) return game.Server.Requests.Last(r => r.Key == route).Value;
    }

    [Fact]
    public void AChannelBuildSignsInThroughTheChannelsSdk()
    {
        using (var game = new Game("login-channel"))
        {
            LanraLor.IsChannelBuild = true;
            try
            {
                var login = LoginScreen(game);
                // Supports is true, so every function, account switching included, is reported as
                // supported.
                var plugin = new ChannelPlugin { Channel = (int)ChannelType.Vivo, Supports = true };
                LanraLor.Instance.Impl = plugin;
                // On a channel build the touch starts the SDK's login instead of opening the
                // account form, and no server login happens yet.
                login.OnTouchScreenClick();
                game.RunUntil(() => false, 30);
                Assert.Contains(FuncConstants.Func_Login, plugin.Calls);
                Assert.False(game.Requested("Sdk/Login"));
                Assert.Null(game.View<LoginInputView>());

                // the SDK reports a failed sign-in: the code's alert, no login
                LanraLor.Instance.Listener.SendMessage("_Callback", "{\"status\":2,\"channel\":3,\"funcID\":\"login\",\"res\":{\"msg\":\"cancelled\"}}");
                // The alert text joins a fixed prefix with the msg field from the callback's res
                // object.
                Assert.True(game.RunUntil(() => game.View<AlertView>() != null && game.View<AlertView>().MsgText.text == "SDK Login Failed \ncancelled"), game.Log);
                Assert.False(game.Requested("Sdk/Login"));
                game.View<AlertView>().OnClickOk();
                // Because switching is reported as supported, the login screen forwards it to the
                // plugin rather than showing a tip.
                login.OnChangeAccountClick(); // this channel's SDK switches accounts
                Assert.Contains(FuncConstants.Func_SwitchAccount, plugin.Calls);

                // the test's own call: the channel's SDK reports the player signed in
                LanraLor.Instance.Listener.SendMessage("_Callback", "{\"status\":1,\"channel\":3,\"funcID\":\"login\",\"res\":{\"uid\":\"u7\",\"token\":\"t7\"}}");
                Assert.True(game.RunUntil(() => game.View<HomeView>() != null, 900), game.Log);
                // The callback's uid is sent as pid and its token as usertoken.
                Assert.Contains("pid=u7", Sent(game, "Sdk/Login"));
                Assert.Contains("usertoken=t7", Sent(game, "Sdk/Login"));
            }
            finally
            {
                // The flag is static, so it is reset here even when an assertion above throws.
                LanraLor.IsChannelBuild = false;
            }
        }
    }

    // on the PC build of the 2144 channel, from the login screen's touch to its 2144 account screen
    private static void On2144Pc(System.Action<Game, Login2144View> play)
    {
        using (var game = new Game("login-channel"))
        {
            LanraLor.IsChannelBuild = true;
            // A Windows player platform on a channel build makes the touch open the PC account
            // screen instead of calling the plugin.
            Application.platform = RuntimePlatform.WindowsPlayer;
            try
            {
                LoginScreen(game).OnTouchScreenClick();
                Assert.True(game.RunUntil(() => game.View<Login2144View>() != null), game.Log);
                play(game, game.View<Login2144View>());
            }
            finally
            {
                LanraLor.IsChannelBuild = false;
                Application.platform = RuntimePlatform.Android;
                // Clearing the host keeps later tests from reaching this test's server.
                G2144PCSDKAPIInterface.ApiHost = string.Empty;
            }
        }
    }

    [Fact]
    public void OnThePc2144BuildTheAccountIsSignedInAtThe2144Service()
    {
        On2144Pc((game, view) =>
        {
            // a real prefab's fields show their state on their backgrounds: normal, selected, wrong
            view.InputBgs = new[] { "input", "input_select", "input_wrong" }.Select(n => new SpriteInfo { _spriteName = n }).ToArray();
            // The fields need UIImage graphics so the view can swap their background sprites.
            view.AccountInputField.targetGraphic = view.AccountInputField.gameObject.AddComponent<UIImage>();
            view.PasswordInputField.targetGraphic = view.PasswordInputField.gameObject.AddComponent<UIImage>();
            view.OnLoginClick();
            // Both fields are empty, so a tip is shown and the account field's background switches
            // to the wrong state.
            Assert.True(game.RunUntil(() => Game.Tip("#$26671886$#")), game.Log);
            Assert.Equal("input_wrong", ((UIImage)view.AccountInputField.targetGraphic).spriteInfo._spriteName);

            view.AccountInputField.text = "player2144";
            view.PasswordInputField.text = "pw";
            view.OnLoginClick();
            // With no service host set yet, signing in fails with this tip.
            Assert.True(game.RunUntil(() => Game.Tip("not signed in")), game.Log);
            view.OnServiceBtnClick();
            // The service button opens the agreement page through Application.openedUrls, which
            // records it.
            Assert.Contains("https://static.2144.cn/shouyou/about/protocol.html", Application.openedUrls);

            // the test's own call: the 2144 service, here the test's server, signs the account in
            G2144PCSDKAPIInterface.ApiHost = game.Server.Url;
            view.OnLoginClick();
            // Checked without running a step, so the loading view must appear within the click
            // itself.
            Assert.NotNull(game.View<LoadingView>()); // shown while the 2144 service answers
            Assert.True(game.RunUntil(() => game.View<HomeView>() != null, 900), game.Log);
            // The chain checked below: the service's user/login with the typed name, then the
            // game's Sdk/Login with the pid from the service's answer, then the name saved for
            // filling in next time.
            Assert.Contains("username=player2144", Sent(game, "user/login"));
            Assert.Contains("pid=2144-7", Sent(game, "Sdk/Login"));
            Assert.Equal("player2144", PlayerPrefs.GetString("PC_AUTO_USERNAME_KEY"));
        });
    }

    [Fact]
    public void OnThePc2144BuildANewAccountIsRegisteredUnderTheNameTyped()
    {
        On2144Pc((game, view) =>
        {
            // a real prefab holds the register page's two steps: account, then real name
            view.RegisterSteps = new[] { new GameObject("Account"), new GameObject("RealName") };
            G2144PCSDKAPIInterface.ApiHost = game.Server.Url;
            view.UserNameInputField.text = "newbie";
            view.PasswordInputField_Register.text = "pw2";
            // Next moves the register page from its account step to its real-name step.
            view.OnNextBtnClick();
            view.RealNameInputField.text = "Li";
            view.IdInputField.text = "110101";
            view.OnRegisterBtnClick();
            // The name sent is the one typed on the first step.
            Assert.True(game.RunUntil(() => game.Requested("user/register")), game.Log);
            Assert.Contains("username=newbie", Sent(game, "user/register"));
        });
    }

    [Fact]
    public void SwitchingAccountInTheSettingsGoesBackToTheLoginSceneAndTheChannelsSdk()
    {
        using (var game = new Game())
        {
            // The login runs as a plain account login; the channel flag is set only afterwards, so
            // the settings switch takes the channel path.
            game.LogIn();
            LanraLor.IsChannelBuild = true;
            try
            {
                // Supports is left false, so every function is reported as unsupported.
                var plugin = new ChannelPlugin { Channel = (int)ChannelType.Vivo };
                LanraLor.Instance.Impl = plugin;
                // a real GameOptionView prefab holds its three option buttons (the placeholder holds one)
                Resources.Load<GameObject>("Prefabs/View/GameOptionView").GetComponent<GameOptionView>().OptionBtnRects =
                    Enumerable.Range(0, 3).Select(i => (RectTransform)new GameObject("Option", typeof(RectTransform)).transform).ToList();
                Assert.True(game.RunUntil(() => game.View<HomeTopView>() != null), game.Log);
                game.View<HomeTopView>().OnClickSettings();
                Assert.True(game.RunUntil(() => game.View<GameOptionView>() != null), game.Log);
                game.View<GameOptionView>().OnSwitchAccountClick();

                Assert.True(game.RunUntil(() => game.View<LoginView>() != null, 600), game.Log);
                // Returning to the login scene calls the SDK's account switch even though the
                // function is reported unsupported.
                Assert.True(game.RunUntil(() => plugin.Calls.Contains(FuncConstants.Func_SwitchAccount)), game.Log);
                Assert.Null(game.View<HomeView>());
                // the login screen's change account: this channel's SDK does not switch accounts
                plugin.Calls.Clear();
                game.View<LoginView>().OnChangeAccountClick();
                // The button on the login screen checks support first, so it shows a tip and calls
                // nothing.
                Assert.True(game.RunUntil(() => Game.Tip("#$d89992a0$#")), game.Log);
                Assert.DoesNotContain(FuncConstants.Func_SwitchAccount, plugin.Calls);
            }
            finally
            {
                LanraLor.IsChannelBuild = false;
            }
        }
    }

    [Fact]
    public void TheHomeNoticeButtonShowsTheNoticePageInAWebView()
    {
        using (var game = new Game("login-notice"))
        {
            game.Table("text", "[{\"ID\":10200116,\"description\":\"No page to go back to\"}]");
            game.LogIn();
            game.View<HomeView>().OnClickNotice();
            // Waits for the web view component as well, since it can be attached after the view
            // itself opens.
            Assert.True(game.RunUntil(() => game.View<UINoticeView>() != null && game.View<UINoticeView>().GetComponent<UniWebView>() != null), game.Log);
            var notice = game.View<UINoticeView>();
            var page = notice.GetComponent<UniWebView>();
            Assert.Equal("https://notice.example/today", page.Url);
            // The page is laid out against the view's own rectangle.
            Assert.Same(notice.WebViewRect, page.ReferenceRectTransform);

            // With no page history, going back shows the tip instead.
            notice.OnWebReturnClick();
            Assert.True(game.RunUntil(() => Game.Tip("No page to go back to")), game.Log);
            notice.OnCloseClick();
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // this waits for the close to destroy the page.
            Assert.True(game.RunUntil(() => page == null), game.Log);
        }
    }

    [Fact]
    public void RegisteringAnAccountLogsItInAndTheAccountScreenKeepsIt()
    {
        using (var game = new Game())
        {
            var input = AccountScreen(game);
            input.Name.text = "fresh@example.com";
            input.PSW.text = "pw1";
            // Registering sends Auth/Register and then logs in with the same account.
            input.OnRegistClick();

            Assert.True(game.RunUntil(() => game.View<HomeView>() != null, 900), game.Log);
            Assert.Contains("username=fresh%40example.com", Sent(game, "Auth/Register"));
            Assert.Contains("username=fresh%40example.com", Sent(game, "Auth/Login"));
            // The registered name is saved as the account that the form fills in next time.
            Assert.Equal("fresh@example.com", LocalData.GetString(LocalDataType.Account, string.Empty));
        }
    }

    [Fact]
    public void TheLoginScreenShowsTheNoteAndThenTheServersMaintenance()
    {
        // The scenario answers with a note and a maintenance window.
        using (var game = new Game("login-stop"))
        {
            var login = LoginScreen(game);
            Assert.True(game.RunUntil(() => login.NoteInfo.text == "Maintenance tonight"), game.Log);
            Assert.True(login.NoteGo.activeSelf);
            // While the note is showing, the start button stays hidden.
            Assert.False(login.BtnGo.activeSelf);

            // Confirming the note shows the no-server panel with the maintenance time, and the
            // start button stays hidden.
            login.OnConfirmNote();
            Assert.True(login.NoServerGo.activeSelf);
            Assert.False(login.BtnGo.activeSelf);
            Assert.Equal("22:00 - 23:00", login.FixedTime.text);
        }
    }
}
