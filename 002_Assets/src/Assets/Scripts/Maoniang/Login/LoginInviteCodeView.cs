/*
 * Sends the typed invite code to LoginRequest.InputInvite when it isn't empty, and on
 * __Auth_InputInvite passes control to LoginRequest.OnReceiveLogin.
 */
using UnityEngine;
using UnityEngine.UI;

// 登录 邀请码 界面
public class LoginInviteCodeView : ViewController
{
    public InputField CodeoInput;

    private void Start()
    {
        
    }

    public void OnInviteClick()
    {
        if (!string.IsNullOrEmpty(CodeoInput.text))
        {
            LoginRequest.InputInvite(CodeoInput.text);
        }
    }

    public void __Auth_InputInvite()
    {
        LoginRequest.OnReceiveLogin();
    }
}
