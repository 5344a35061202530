/// <summary>
/// 进入小镇：先向服务器取小镇数据，再在当前场景打开小镇界面
/// </summary>
public static class TownScene
{
    /// <summary>
    /// The town view opens only inside the request's completion callback, so it is never opened
    /// before the data arrives.
    /// </summary>
    public static void SwitchToTown(Callback_Object callback)
    {
        TownRequest.GetTown(() => OpenTown(callback));
    }

    public static void SwitchToFriendTown(long uid, Callback_Object callback)
    {
        TownRequest.GetFriendTown(uid, () => OpenTown(callback));
    }

    /// <summary>
    /// A TownView that is already open (IsOpend not -1) is closed before the open call, so the open
    /// below does not run while an old instance is still shown.
    /// </summary>
    private static void OpenTown(Callback_Object callback)
    {
        if (ViewController.Navigation.IsOpend<TownView>() != -1)
        {
            ViewController.Navigation.CloseView<TownView>();
        }
        // The hideLast argument is true. The caller's callback is optional and, when given,
        // receives the opened view object.
        ViewController.Navigation.OpenViewAsync<TownView>(true, ret =>
        {
            if (callback != null) callback(ret);
        });
    }
}
