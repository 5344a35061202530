/// <summary>
/// 非界面类使用的导航入口, 转到当前场景的 NavigateController
/// </summary>
public static class Navigation
{
    /// <summary>
    /// Forwards to the NavigateController stored in ViewController.Navigation, so it needs that
    /// controller to be set for the current scene.
    /// </summary>
    public static void OpenViewAsync<T>(bool hideLast = true, Callback_Object callback = null) where T : ViewController
    {
        ViewController.Navigation.OpenViewAsync<T>(hideLast, callback);
    }

    public static void OpenViewAsync<T>(ViewHideType hideType, Callback_Object callback = null) where T : ViewController
    {
        ViewController.Navigation.OpenViewAsync<T>(hideType, callback);
    }

    /// <summary>
    /// TownScene treats a result of -1 as meaning the view is not open.
    /// </summary>
    public static int IsOpend<T>() where T : ViewController
    {
        return ViewController.Navigation.IsOpend<T>();
    }
}
