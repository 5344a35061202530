/*
 * Startup scene: initializes view paths, reloads the "uimodule" config synchronously, disables
 * background animation, then reads local version info.
 */
using UnityEngine;

public class StartupScene : NavigateController
{
    public StartupView Startup;

    protected override void OnStart()
    {
        base.OnStart();
        ViewPath.Init();
        UimoduleConfig.Reset();
        ConfigModel<UimoduleConfig>.LoadFromFileSync("uimodule");
        Bg.AnimEnabled = false;
        UpdateModel.InitLocalVersionInfo();
    }
}
