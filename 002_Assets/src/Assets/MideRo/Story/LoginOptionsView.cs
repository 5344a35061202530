/*
 * Login-choice page: the test and local buttons both run one private step that just closes the
 * loading view, while the outer-test button and UpdateFinished do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 登录方式选择界面
/// </summary>
public class LoginOptionsView : ViewController
{
    public LoginOptionsView()
    {
    }

    public override ViewQueue MyViewQueue => ViewQueue.ViewPage;

    public override AidViewType MyAidType => AidViewType.None;

    /// <summary>
    /// 测试服登录按钮点击事件
    /// </summary>
    public void OnTestInClick()
    {
        EnterToNextProcedure();
    }

    /// <summary>
    /// 外测服登录
    /// </summary>
    public void OnTestOutClick()
    {
    }
    /// <summary>
    /// 本地服登录
    /// </summary>
    public void OnLocalClick()
    {
        EnterToNextProcedure();
    }

    public void UpdateFinished()
    {
    }
    /// <summary>
    /// 进入到下一个流程
    /// </summary>
    private void EnterToNextProcedure()
    {
        // Closing the loading view is the whole of the next step here.
        LoadingView.Close();
    }

}
