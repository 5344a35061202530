/// <summary>
/// Login scene: disables background animation, shows the login background, runs login-view steps,
/// opens LoginView.
/// </summary>
public class LoginScene : NavigateController
{
    protected override void OnStart()
    {
        Bg.AnimEnabled = false;
        Bg.PushBg("LoginView");
        StepApplyMgr.I.Apply(StepApplyPoint.OpenLoginView);
        LoginRequest.InitStatic();
        this.OpenViewSync<LoginView>();
    }
}
