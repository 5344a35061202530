/// <summary>
/// 启动/登录流程中可挂接处理的时机
/// </summary>
public enum StepApplyPoint
{
    /// <summary>
    /// Each value serves as a key under which StepApplyMgr stores and runs registered actions.
    /// </summary>
    StartupViewAwake,
    StartupViewStart,
    OpenUpdateView,
    OpenLoginView,
    OnClickToStart,
    ShowNoteGo,
    CloseNoteGo,
    OnLoginHandler,
    IntoGame,
}
