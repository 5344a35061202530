/*
 * Dialog-queue login panel with three pages (account login, phone-code login and register),
 * switched by turning their GameObjects on and off. Each page's buttons check their inputs, give
 * empty fields the error background InputBgs[2], and post form data built on the shared SDK global
 * parameters through HttpWebRequestWrapper. Awake fetches a config that sets IsAuthentication,
 * which decides whether registering has a second real-name step, and then fills in the saved
 * account. Account login and registration save the credentials to PlayerPrefs on success. Account
 * login, registration and phone login all pass the returned user id and token to
 * LanraLorHelper.SDKLoginReq, and Update runs the resend countdown for the phone code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Login2144View : ViewController
{
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    #region Page1:Login Panel
    public GameObject LoginPage;
    public GameObject PhoneLoginPage;
    public GameObject RegisterPage;

    public VELDEBEXInputField AccountInputField;
    public VELDEBEXInputField PasswordInputField;
    /// <summary>
    /// Indexed by state: 0 is the normal background, 1 is focused and 2 marks an error, as set by
    /// the select, deselect and validation handlers.
    /// </summary>
    public SpriteInfo[] InputBgs;
    /// <summary>
    /// Index 0 is used when IsAuthentication is true and index 1 when it is false.
    /// </summary>
    public SpriteInfo[] RegisterBtnBgs;

    public VELDEBEXDropdown AccountDropdown;
    public VELDEBEXButton LoginBtn;
    public VELDEBEXButton PhoneIcon;
    public VELDEBEXButton RegisterIcon;

    public UIText LoginBtnText;
    /// <summary>
    /// Captured once in Awake and restored by the dropdown and account-change handlers.
    /// </summary>
    private Vector3 LoginBtnPos;
    #endregion

    #region Page2:PhoneLogin Panel
    public VELDEBEXInputField NumberInputField;
    public VELDEBEXInputField CodeInputField;
    public VELDEBEXButton SendCodeBtn;
    public VELDEBEXButton ResendBtn;
    public VELDEBEXButton PhoneLoginBtn;
    public VELDEBEXButton BackBtn;
    public UIText PhoneLoginTip;
    public UIText SendCodeBtnText;
    public UIText PhoneLoginBtnText;
    public DBText ResendBtnText;
    public GameObject[] PhoneLoginSteps;
    /// <summary>
    /// CurrTime is the Time.time at which the last countdown second was counted; TimeStart is true
    /// while the countdown runs.
    /// </summary>
    private float CurrTime;
    private bool TimeStart;
    #endregion

    #region Page3:Register Panel
    public VELDEBEXInputField UserNameInputField;
    public VELDEBEXInputField PasswordInputField_Register;
    public VELDEBEXInputField RealNameInputField;
    public VELDEBEXInputField IdInputField;
    public VELDEBEXButton RegisterBtn;
    public VELDEBEXButton HidePasswordBtn;
    public VELDEBEXButton BackBtn_Register;
    public UIText NextBtnText;
    public UIText RegisterBtnText;

    public GameObject[] RegisterSteps;
    #endregion

    /// <summary>
    /// Seconds left before a new code may be sent; reset from VerificationCodeInterval after each
    /// successful send.
    /// </summary>
    private int CountDown = 60;
    /// <summary>
    /// Starts true and is replaced by the config result; a failed config request leaves it true.
    /// </summary>
    private bool IsAuthentication = true;
    protected string mCurAccount;
    protected string mCurPwd;
    protected string mCurPhone;
    protected string mCurVerificationCode;
    protected string mCurRealName;
    protected string mCurID = string.Empty;
    protected int VerificationCodeInterval = 60;
    /// <summary>
    /// Holds at most one entry, the account last saved under PC_AUTO_USERNAME_KEY.
    /// </summary>
    protected List<string> mAccountDropdownOptions = new List<string>();

    #region 自动填充账号信息_PC
    /// <summary>
    /// The password key is joined with the account name, so each account has its own password
    /// entry, while the username key holds only the last saved account.
    /// </summary>
    protected const string PC_AUTO_USERNAME_KEY = "PC_AUTO_USERNAME_KEY";
    protected const string PC_AUTO_PWD_KEY = "PC_AUTO_PWD_KEY";
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // Captured before any handler moves the button, so later resets restore the layout
        // position.
        LoginBtnPos = LoginBtn.transform.localPosition;
        GetConfigAPIReq();
        RefreshAccountInfo();
    }

    public void OnLoginClick()
    {
        mCurAccount = AccountInputField.text;
        mCurPwd = PasswordInputField.text;

        // Each field is checked on its own so both get the error background when both are empty,
        // but only one toast is shown.
        if (string.IsNullOrEmpty(mCurAccount) || string.IsNullOrEmpty(mCurPwd))
        {
            if (string.IsNullOrEmpty(mCurAccount))
            {
                (AccountInputField.targetGraphic as UIImage).spriteInfo = InputBgs[2];
            }
            if (string.IsNullOrEmpty(mCurPwd))
            {
                (PasswordInputField.targetGraphic as UIImage).spriteInfo = InputBgs[2];
            }
            TextChangedView.AddChangedAndShow("#$26671886$#");
        }
        else
        {
            AccoutLoginAPIReq();
        }
    }

    public void OnDropdownValueChanged(int index)
    {
        // -1 is the "no selection" value set by OnLoginAccountChanged; returning here keeps it
        // from being used as a list index.
        if (index == -1)
        {
            return;
        }
        Utils.Log("DropdownValue  " + index);
        mCurAccount = mAccountDropdownOptions[index];
        // The return value is ignored; mCurPwd ends up empty when no password is stored for that
        // account.
        GetPassword(mCurAccount, out mCurPwd);

        SetAccountInfo(mCurAccount, mCurPwd);

        PasswordInputField.SetActiveEx(true);
        LoginBtn.transform.localPosition = LoginBtnPos;
    }

    public void OnInputFieldSelect(BaseEventData eventData)
    {
        // Assumes the selected object carries a VELDEBEXInputField whose targetGraphic is a
        // UIImage.
        VELDEBEXInputField inputField = eventData.selectedObject.GetComponent<VELDEBEXInputField>();
        (inputField.targetGraphic as UIImage).spriteInfo = InputBgs[1];
    }

    public void OnInputFieldDeselect(BaseEventData eventData)
    {
        VELDEBEXInputField inputField = eventData.selectedObject.GetComponent<VELDEBEXInputField>();
        (inputField.targetGraphic as UIImage).spriteInfo = InputBgs[0];
    }

    public void OnLoginAccountChanged(string account)
    {
        // Typing clears the dropdown selection; OnDropdownValueChanged returns early on -1.
        AccountDropdown.value = -1;
        // An emptied account also clears the password, so a stored password is not left showing
        // with no account.
        if (string.IsNullOrEmpty(account))
        {
            SetAccountInfo(string.Empty, string.Empty);
        }
        PasswordInputField.SetActiveEx(true);
        LoginBtn.transform.localPosition = LoginBtnPos;
    }

    public void OnForgetPasswordBtnClick()
    {
        Application.OpenURL("http://my.2144.cn/password");
    }

    protected void RefreshAccountInfo()
    {
        // True whenever a saved username exists, even if no password is stored for it.
        bool isTrue = GetAccountInfo(out mCurAccount, out mCurPwd);
        if (isTrue)
        {
            SetAccountInfo(mCurAccount, mCurPwd);

            // The dropdown is rebuilt to hold only the single saved account.
            mAccountDropdownOptions.Clear();
            mAccountDropdownOptions.Add(mCurAccount);

            AccountDropdown.ClearOptions();
            AccountDropdown.AddOptions(mAccountDropdownOptions);

            AccountDropdown.SetActiveEx(true);
        }
        else
        {
            SetAccountInfo(string.Empty, string.Empty);
            AccountDropdown.SetActiveEx(false);
        }
    }

    protected void SetAccountInfo(string account, string pwd)
    {
        AccountInputField.text = account;
        PasswordInputField.text = pwd;
    }

    protected bool GetPassword(string account, out string pwd)
    {
        pwd = string.Empty;
        // Returns whether the account is non-empty, not whether a password was found.
        bool isTrue = !string.IsNullOrEmpty(account);
        if (isTrue)
        {
            pwd = PlayerPrefs.GetString(PC_AUTO_PWD_KEY + account, string.Empty);
            if (!string.IsNullOrEmpty(pwd))
            {
                // Stored passwords are escaped by SaveAccountInfo, so they are unescaped here; for
                // example, "a b" is stored as "a%20b" and read back as "a b".
                pwd = Uri.UnescapeDataString(pwd);
            }
        }
        return isTrue;
    }

    protected bool GetAccountInfo(out string account, out string pwd)
    {
        Utils.Log(PlayerPrefs.HasKey(PC_AUTO_USERNAME_KEY));
        account = PlayerPrefs.GetString(PC_AUTO_USERNAME_KEY, string.Empty);
        pwd = string.Empty;
        bool isTrue = GetPassword(account, out pwd);
        return isTrue;
    }

    protected void SaveAccountInfo(string account, string pwd)
    {
        // Nothing is written if either value is empty, so an empty value never overwrites a saved
        // one.
        if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(pwd))
        {
            return;
        }
        pwd = Uri.EscapeDataString(pwd);
        PlayerPrefs.SetString(PC_AUTO_USERNAME_KEY, account);
        PlayerPrefs.SetString(PC_AUTO_PWD_KEY + account, pwd);
        // Writes the preferences to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
        Utils.Log("Save  " + account);
    }

    public void OnSendCodeBtnClick()
    {
        if (!VerifyPhoneNo(NumberInputField.text))
        {
            (NumberInputField.targetGraphic as UIImage).spriteInfo = InputBgs[2];
            TextChangedView.AddChangedAndShow("#$f3d482dc$#");
            return;
        }
        // A new code is refused while the countdown runs; Update sets TimeStart to false when it
        // reaches zero.
        if (TimeStart && CountDown > 0)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10000009));
            return;
        }
        SendVerificationCodeAPIReq();
    }

    public void OnPhoneLoginBtnClick()
    {
        // Both buttons are re-enabled at the start of every click, including ones that fail the
        // empty-code check.
        BackBtn.interactable = true;
        PhoneLoginBtn.interactable = true;
        mCurVerificationCode = CodeInputField.text;
        if (string.IsNullOrEmpty(mCurVerificationCode))
        {
            (CodeInputField.targetGraphic as UIImage).spriteInfo = InputBgs[2];
            TextChangedView.AddChangedAndShow("#$5a73b695$#");
            return;
        }
        VerificationCodeLoginAPIReq();
    }

    private bool VerifyPhoneNo(string str)
    {
        // The length check and the pattern together require a "1" followed by ten digits;
        // "12345678901" passes and "21234567890" fails.
        if (str.Length != 11)
        {
            return false;
        }
        string pattern = @"^[1]+\d{10}";
        return Regex.IsMatch(str, pattern);
    }

    protected void VerificationCodeLoginErrorCallback()
    {
        BackBtn.interactable = true;
        PhoneLoginBtn.interactable = true;
    }

    protected void SendVerificationCodeErrorCallback()
    {
        // A failed send returns the page to step 0 with the resend button enabled and the code
        // field cleared.
        SendCodeBtnText.text = TextConfig.Tr(10000007);
        ResendBtn.interactable = true;
        CodeInputField.text = string.Empty;
        PhoneLoginSteps[0].SetActiveEx(true);
        PhoneLoginSteps[1].SetActiveEx(false);
    }

    private void SendVerificationCodeCallback()
    {
        PhoneLoginBtn.interactable = true;
        // Starts the countdown that Update advances: CountDown is reset to the interval and
        // CurrTime is set to now.
        CountDown = VerificationCodeInterval;
        CurrTime = Time.time;
        TimeStart = true;
        ResendBtnText.SetValues(CountDown);
        SendCodeBtnText.text = TextConfig.Tr(10000007);
        // The tip shows the number masked by GetHidePhoneNum.
        PhoneLoginTip.text = TextConfig.Tr(10000011, GetHidePhoneNum(NumberInputField.text));
        ResendBtn.interactable = false;
        CodeInputField.text = string.Empty;
        PhoneLoginSteps[0].SetActiveEx(false);
        PhoneLoginSteps[1].SetActiveEx(true);
    }

    private string GetHidePhoneNum(string phoneNum)
    {
        StringBuilder sb = new StringBuilder(phoneNum.Length);
        char[] chArray = phoneNum.ToCharArray();
        for (int i = 0; i < chArray.Length; i++)
        {
            // Keeps the first three and last two characters; "13812345678" becomes "138******78".
            // Strings of five or fewer characters are not masked at all.
            if ((i > 2) && (i < (chArray.Length - 2)))
            {
                sb.Append('*');
            }
            else
            {
                sb.Append(chArray[i]);
            }
        }
        return sb.ToString();
    }

    public void OnRegisterBtnClick()
    {
        mCurRealName = RealNameInputField.text;
        mCurID = IdInputField.text;

        // Same marking pattern as login: both empty fields are flagged, with one toast.
        if (string.IsNullOrEmpty(mCurRealName) || string.IsNullOrEmpty(mCurID))
        {
            if (string.IsNullOrEmpty(mCurRealName))
            {
                (RealNameInputField.targetGraphic as UIImage).spriteInfo = InputBgs[2];
            }
            if (string.IsNullOrEmpty(mCurID))
            {
                (IdInputField.targetGraphic as UIImage).spriteInfo = InputBgs[2];
            }
            TextChangedView.AddChangedAndShow("#$9224bcfc$#");
        }
        else
        {
            RapidRegistAPIReq();
        }
    }

    public void OnNextBtnClick()
    {
        // With real-name authentication on, Next only moves to step 1 and OnRegisterBtnClick sends
        // the request later. Without it, the request is sent here using whatever mCurRealName and
        // mCurID already hold.
        if (IsAuthentication)
        {
            mCurAccount = UserNameInputField.text;
            mCurPwd = PasswordInputField_Register.text;
            RealNameInputField.text = string.Empty;
            IdInputField.text = string.Empty;

            RegisterSteps[0].SetActiveEx(false);
            RegisterSteps[1].SetActiveEx(true);
        }
        else
        {
            mCurAccount = UserNameInputField.text;
            mCurPwd = PasswordInputField_Register.text;

            if (string.IsNullOrEmpty(mCurAccount) || string.IsNullOrEmpty(mCurPwd))
            {
                if (string.IsNullOrEmpty(mCurAccount))
                {
                    (UserNameInputField.targetGraphic as UIImage).spriteInfo = InputBgs[2];
                }
                if (string.IsNullOrEmpty(mCurPwd))
                {
                    (PasswordInputField_Register.targetGraphic as UIImage).spriteInfo = InputBgs[2];
                }
                TextChangedView.AddChangedAndShow("#$26671886$#");
            }
            else
            {
                RapidRegistAPIReq();
            }
        }
    }

    public void OnShowOrHidePasswordBtnClick(bool show)
    {
        if (show)
        {
            PasswordInputField_Register.contentType = InputField.ContentType.Standard;
            PasswordInputField_Register.lineType = InputField.LineType.SingleLine;
        }
        else
        {
            PasswordInputField_Register.contentType = InputField.ContentType.Password;
        }
        // Setting the text to empty and back makes the field redraw its content under the new
        // content type.
        string str = PasswordInputField_Register.text;
        PasswordInputField_Register.text = string.Empty;
        PasswordInputField_Register.text = str;
    }

    public void OnPhoneLoginIconClick()
    {
        LoginPage.SetActiveEx(false);
        PhoneLoginPage.SetActiveEx(true);
        PhoneLoginSteps[0].SetActiveEx(true);
        PhoneLoginSteps[1].SetActiveEx(false);
        NumberInputField.text = string.Empty;
        SendCodeBtnText.text = TextConfig.Tr(10000007);
        PhoneLoginTip.text = TextConfig.Tr(10000008);
    }

    public void OnRegisterIconClick()
    {
        LoginPage.SetActiveEx(false);
        RegisterPage.SetActiveEx(true);
        RegisterSteps[0].SetActiveEx(true);
        RegisterSteps[1].SetActiveEx(false);
        UserNameInputField.text = string.Empty;
        PasswordInputField_Register.text = string.Empty;
        // Each time the register page opens, the password is reset to hidden.
        OnShowOrHidePasswordBtnClick(false);
        HidePasswordBtn.SetActiveEx(false);
        if (IsAuthentication)
        {
            NextBtnText.text = TextConfig.Tr(10000013);
            UIImage img = NextBtnText.transform.parent.GetComponent<UIImage>();
            img.spriteInfo = RegisterBtnBgs[0];
        }
        else
        {
            NextBtnText.text = TextConfig.Tr(10000014);
            UIImage img = NextBtnText.transform.parent.GetComponent<UIImage>();
            img.spriteInfo = RegisterBtnBgs[1];
        }
    }

    public void OnBackBtnClick()
    {
        // Back first steps from step 1 to step 0 within the current page; from step 0 it returns
        // to the login page and reloads the saved account.
        if (PhoneLoginPage.activeSelf)
        {
            if (PhoneLoginSteps[1].activeSelf)
            {
                PhoneLoginSteps[0].SetActiveEx(true);
                PhoneLoginSteps[1].SetActiveEx(false);
                PhoneLoginTip.text = TextConfig.Tr(10000008);
            }
            else
            {
                PhoneLoginPage.SetActiveEx(false);
                LoginPage.SetActiveEx(true);
                RefreshAccountInfo();
            }
        }
        else if (RegisterPage.activeSelf)
        {
            if (RegisterSteps[1].activeSelf)
            {
                RegisterSteps[0].SetActiveEx(true);
                RegisterSteps[1].SetActiveEx(false);
            }
            else
            {
                RegisterPage.SetActiveEx(false);
                LoginPage.SetActiveEx(true);
                RefreshAccountInfo();
            }
        }
    }
    protected void GetConfigAPIReq()
    {
        LoadingView.Open();
        // Each request method calls InitSDKGlobalParas before reading SDKGlobalParas and adding
        // its own fields with TryAdd.
        G2144PCSDKAPI.InitSDKGlobalParas();
        SDKPostData postData = G2144PCSDKAPI.SDKGlobalParas;
        // This is the only request that calls MD5Encrypt and goes as a GET query string; the
        // others post form data.
        postData.MD5Encrypt();
        string postDataStr = postData.GetPostString();
        string url = string.Format("{0}?{1}", G2144PCSDKAPIInterface.GenAPIUrl(G2144PCSDKAPIInterface.APIInterfaceType.Config), postDataStr);

        HttpWebRequestWrapper
            .Get(url)
            .OnSuccess(resp =>
            {
                // The LoadingView opened above is closed on both success and error.
                LoadingView.Close();
                SDKResp<SDKConfigResp> use;
                if (resp.VerifyConfigResp(out use))
                {
                    // Any real_auth value other than 1 removes the real-name step from
                    // registration.
                    IsAuthentication = use.data.real_auth == 1;
                }

            })
            .OnError(response =>
            {
                LoadingView.Close();
                // When the config cannot be fetched, registration falls back to requiring the
                // real-name step.
                IsAuthentication = true;
            })
            .Execute(true);
    }
    protected void RapidRegistAPIReq()
    {
        G2144PCSDKAPI.InitSDKGlobalParas();
        SDKPostData postData = G2144PCSDKAPI.SDKGlobalParas;
        postData.TryAdd("username", mCurAccount);
        postData.TryAdd("password", mCurPwd);
        postData.TryAdd("real_name", mCurRealName);
        postData.TryAdd("id_card", mCurID);

        HttpWebRequestWrapper
            .Post(G2144PCSDKAPIInterface.GenAPIUrl(G2144PCSDKAPIInterface.APIInterfaceType.Register), postData.ToFormData())
            .OnSuccess(onLoginCallback)
            .OnError(resp=>
            {
                resp.ShowToast();
            })
            .Execute(true);
    }

    private void AccoutLoginAPIReq()
    {
        G2144PCSDKAPI.InitSDKGlobalParas();
        SDKPostData postData = G2144PCSDKAPI.SDKGlobalParas;
        postData.TryAdd("username", mCurAccount);
        postData.TryAdd("password", mCurPwd);

        HttpWebRequestWrapper
            .Post(G2144PCSDKAPIInterface.GenAPIUrl(G2144PCSDKAPIInterface.APIInterfaceType.Login), postData.ToFormData())
            .OnSuccess(onLoginCallback)
            .OnError(resp =>
            {
                resp.ShowToast();
            })
            .Execute(true);
    }

    private void onLoginCallback(HttpWebRequestWrapper.EasyHttpResponse response)
    {
        SDKResp<SDKUserResp> use;
        if (response.VerifyUserResp(out use))
        {
            // Credentials are saved only after the response verifies. Phone-code login saves
            // nothing.
            SaveAccountInfo(mCurAccount, mCurPwd);
            LanraLorHelper.SDKLoginReq(use.data.user_id, use.data.user_token);
        }
    }

    protected void SendVerificationCodeAPIReq()
    {
        G2144PCSDKAPI.InitSDKGlobalParas();
        SDKPostData postData = G2144PCSDKAPI.SDKGlobalParas;
        // The number is captured when the code is sent, and VerificationCodeLoginAPIReq uses this
        // value, so editing the field afterwards does not change the number that logs in.
        mCurPhone = NumberInputField.text;
        postData.TryAdd("mobile", mCurPhone);

        HttpWebRequestWrapper
            .Post(G2144PCSDKAPIInterface.GenAPIUrl(G2144PCSDKAPIInterface.APIInterfaceType.SendSMS), postData.ToFormData())
            .OnSuccess(resp =>
            {
                SDKResp<SDKUserResp> use;
                if (resp.VerifyUserResp(out use))
                {
                    SendVerificationCodeCallback();
                }
            })
            .OnError(resp =>
            {
                // The page is reset to step 0 before the error toast is shown.
                SendVerificationCodeErrorCallback();
                resp.ShowToast();
            })
            .Execute(true);
    }

    protected void VerificationCodeLoginAPIReq()
    {
        G2144PCSDKAPI.InitSDKGlobalParas();
        SDKPostData postData = G2144PCSDKAPI.SDKGlobalParas;
        postData.TryAdd("mobile", mCurPhone);
        postData.TryAdd("code", mCurVerificationCode);

        HttpWebRequestWrapper
            .Post(G2144PCSDKAPIInterface.GenAPIUrl(G2144PCSDKAPIInterface.APIInterfaceType.ValidateSMS), postData.ToFormData())
            .OnSuccess(resp =>
            {
                SDKResp<SDKUserResp> use;
                if (resp.VerifyUserResp(out use))
                {
                    LanraLorHelper.SDKLoginReq(use.data.user_id, use.data.user_token);
                }

            })
            .OnError(resp =>
            {
                VerificationCodeLoginErrorCallback();
                resp.ShowToast();
            })
            .Execute(true);
    }

    public void OnServiceBtnClick()
    {
        Application.OpenURL("https://static.2144.cn/shouyou/about/protocol.html");
    }

    private void Update()
    {
        // Counts at most one second per frame. CurrTime moves forward by exactly 1 instead of
        // being set to Time.time, so leftover fractions carry over: a frame 1.3s after CurrTime
        // counts one second and leaves the next tick due 0.7s later. After a long stall, the
        // missed seconds are counted one per frame.
        if (TimeStart && Time.time - CurrTime >= 1.0f)
        {
            CountDown -= 1;
            CurrTime += 1.0f;
            ResendBtnText.SetValues(CountDown);
            // At zero the countdown stops and resending is enabled again; OnSendCodeBtnClick
            // accepts a new send once TimeStart is false.
            if (CountDown == 0)
            {
                TimeStart = false;
                ResendBtn.interactable = true;
            }
        }
    }

}
