/*
 * Login screen for email-and-password accounts. Start fills the fields from LocalData, and login
 * and register clicks check the fields before getting a request ID from SignRequest and only then
 * sending the request. The __Auth_ methods write the current field text back to LocalData and then
 * go on with the login.
 */
using UnityEngine;

// 登录输入界面
public class LoginInputView : ViewController
{
    // 测试选项

	public VELDEBEXButton TestAVG;
    public string 测试_AVG剧本;
    public bool 测试_AVG显示幼年Live2D;
    public bool 测试_是否探索主线 = true;

    // 登录界面
    public UnityEngine.UI.InputField Name;
    public UnityEngine.UI.InputField PSW;

    // 登录选项
    public VELDEBEXInputField URLInput;
    public VELDEBEXButton BtnDeleteData;
    public UnityEngine.UI.Toggle UIDLogin;
    private int clickCount;

    private void Start()
    {
        Name.text = LocalData.GetString(LocalDataType.Account, string.Empty);
        PSW.text = LocalData.GetString(LocalDataType.Password, string.Empty);

        // The test controls are switched on only when running in the macOS editor; elsewhere they
        // keep whatever state the scene gives them.
        if (Utils.Platform == RuntimePlatform.OSXEditor)
        {
            TestAVG.SetActiveEx(true);
            UIDLogin.SetActiveEx(true);
            BtnDeleteData.SetActiveEx(true);
        }
    }

    public void OnLoginClick()
    {
        var enabled = this.GetNameAndPSWEnabled(Name.text, PSW.text);
        if (enabled)
        {
            // The login is sent inside the callback, so it waits until a request ID has been
            // obtained. The field text and the toggle are read when the callback runs, not when
            // the button was clicked.
            SignRequest.GetRequestID(delegate()
            {
                if (UIDLogin.isOn)
                {
                    LoginRequest.UIDLogin(Name.text);
                }
                else
                {
                    LoginRequest.Login(Name.text, PSW.text);
                }
            });
        }
    }

    public void OnRegistClick()
    {
        var enabled = this.GetNameAndPSWEnabled(Name.text, PSW.text);
        if (enabled)
        {
            SignRequest.GetRequestID(delegate()
            {
                RegisterRequest.Register(Name.text, PSW.text);
            });
        }
    }

    public void OnDeleteDataClick()
    {
        LocalData.Clear();
    }

    /// <summary>
    /// Checks run in a fixed order: empty name, then empty password, then email format. The first
    /// failure shows its localized message and returns false, so each click shows at most one
    /// message.
    /// </summary>
    private bool GetNameAndPSWEnabled(string userName, string psw)
    {
        if (string.IsNullOrEmpty(userName))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11900001));
            return false;
        }
        if (string.IsNullOrEmpty(psw))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200023));
            return false;
        }
        if (!CSharpExtensions.IsEmail(userName))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200002));
            return false;
        }
        return true;
    }

    public void __Auth_Register()
    {
        LocalData.SetString(LocalDataType.Account, Name.text);
        LocalData.SetString(LocalDataType.Password, PSW.text);
        LoginRequest.Login(Name.text, PSW.text);
    }

    public void __Auth_Login()
    {
        LocalData.SetString(LocalDataType.Account, Name.text);
        LocalData.SetString(LocalDataType.Password, PSW.text);
        LoginRequest.OnReceiveLogin();
    }

    public void __Debug_Login()
    {
        LoginRequest.OnReceiveLogin();
    }

    /// <summary>
    /// Only fills the fields with a random address and a fixed password; no request is sent until
    /// login or register is clicked.
    /// </summary>
    public void OnQuickCreateAccountClick()
    {
        Name.text = "test" + Utils.Rand.Next() + "@qq.com";
        PSW.text = "123456";
    }

    public void OnTestAVGClick()
    {
        // FirstStorage gets the path with the "Scenario/" prefix, while SwitchToAVG receives the
        // bare script name.
        YLAVGView.FirstStorage = "Scenario/" + 测试_AVG剧本;
        AVG.Handlers.IsTest = true;
        AVG.Handlers.ChildHood = 测试_AVG显示幼年Live2D;
		YLAVGView.SwitchToAVG(测试_AVG剧本);
    }

    public void ShowURLInput()
    {
        // The counter is never reset, so the URL input appears on the 21st call and stays shown.
        ++clickCount;
        if (clickCount > 20)
        {
            URLInput.gameObject.SetActiveEx(true);
        }
    }

    public void OnEditChannel(string str)
    {
        Request.SetURL(str);
    }
}
