/*
 * Drives the login screen. Start sets up the mask words, the version label and the local time
 * manager, and arms a one-shot timer so the first Update requests the notes. The note and
 * server-stop handlers switch between the login button, note and no-server panels using
 * LoginRequest.noteStr and serverStop. Touching the screen runs the login through StepApplyMgr and
 * LanraLorHelper. On successful entry, an enabled guide takes over, or else MainScene opens.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 登录界面
public class LoginView : ViewController
{
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.MasterView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    // 登录
    public GameObject BtnGo;
    public GameObject NoServerGo;
    public GameObject NoteGo;
    public VELDEBEXText Version;
    public VELDEBEXText FixedTime;
    public VELDEBEXText NoteInfo;
    public ScrollRect ScrollView;
    float m_AniTime = 0;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void OnDisable()
    {
    }

    private void Start()
    {
        MaskWordTool.Init();

        // The version number is split by integer division, so CDNVersion 1002003 gives 1, 1002003
        // % 1000000 / 1000 = 2, and % 1000 = 3.
        Version.SetText("#$1c5bc855$#{0}-{1}.{2}.{3}", new object[]
        {
            Request.Channel, UpdateModel.Client.CDNVersion / 1000000,
            UpdateModel.Client.CDNVersion % 1000000 / 1000, UpdateModel.Client.CDNVersion % 1000
        });
        LocalTimeManager.ClearAllDelegate();
        LocalTimeManager.Instance();

        // A timer of 0 makes the first Update reach zero at once and call GetNotes a single time.
        m_AniTime = 0f;
    }

    // 未打SDK直接登录
    public void OnSkipSDk()
    {
        ViewController.Navigation.OpenViewAsync<LoginInputView>(false);
    }

	public GameObject PrivacyTip;
	public GameObject PrivacyContent;
	public UIText PrivacyText;

    // 点击屏幕开始
    public void OnTouchScreenClick()
    {
        // The step point is applied before the login logic starts.
        StepApplyMgr.I.Apply(StepApplyPoint.OnClickToStart);
        LanraLorHelper.HandleLoginLogic();
    }

    public void OnChangeAccountClick()
    {
        LanraLorHelper.SwitchAccountInLoginScene();
    }

    public void __Sdk_Login()
    {
        LoginRequest.OnReceiveLogin();
    }
        
    public void __IntoGameSuccess()
    {
        // A returned guide config jumps to its own target; only when none is enabled does the
        // scene switch to MainScene.
        GuideConfig config = UserModel<GuideModel,GuideConfig>.User.GetEnableGuide();
        if (config != null)
        {
            config.JumpTo();
        }
        else
        {
            NavigateController.SwitchScene<MainScene>(true);
        }
    }

    public void Error_Common_GetRequestId()
    {
        AlertHelper.ErrorToUpdate("#$80bcd21b$#");
    }

    public void OnClearCacheClick()
    {
        // All PlayerPrefs keys are removed, not just login data, and Save writes the deletion out
        // straight away.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public void __Common_Stop()
    {
        // A note takes priority over a server stop; when both are set, OnConfirmNote later moves
        // on to the server panel.
        if (!string.IsNullOrEmpty(LoginRequest.noteStr))
        {
            ShowNoteGo();
        }
        else if (LoginRequest.serverStop)
        {
            ShowServerGo();
        }
    }

    private void Error_Common_Stop()
    {
        // Confirming the alert retries the stop-note request.
        AlertHelper.Open("#$12b885f1$#", () =>
        {
            LoginRequest.GetStopNote();
        });
    }

    public void __Common_Note()
    {
        LoginRequest.GetStopNote();
    }

    private void Error_Common_Note()
    {
        // Confirming the alert retries the notes request.
        AlertHelper.Open("#$e5047765$#", () =>
        {
            LoginRequest.GetNotes();
        });
    }

    void Update()
    {
        // A negative timer means the one-shot notes request has already been sent.
        if (m_AniTime < 0f)
        {
            return;
        }

        m_AniTime -= Time.deltaTime;

        if (m_AniTime <= 0f)
        {
            LoginRequest.GetNotes();
            // Setting -1 keeps every later Update on the early return.
            m_AniTime = -1f;
        }
    }

    public void ShowServerGo()
    {
        BtnGo.SetActiveEx(false);
        NoteGo.SetActiveEx(false);
        NoServerGo.SetActiveEx(true);
        FixedTime.text = LoginRequest.fixedTimeStr;
    }

    public void ShowNoteGo()
    {
        StepApplyMgr.I.Apply(StepApplyPoint.ShowNoteGo);
        NoServerGo.SetActiveEx(false);
        BtnGo.SetActiveEx(false);
        NoteGo.SetActiveEx(true);
        NoteInfo.text = LoginRequest.noteStr;

        // The text rect and the scroll content are both sized to the note's preferred height so
        // the whole note can be scrolled.
        var textRect = NoteInfo.GetComponent<RectTransform>();
        var size = textRect.sizeDelta;
        size.y = NoteInfo.preferredHeight;
        textRect.sizeDelta = size;

        size = ScrollView.content.sizeDelta;
        size.y = NoteInfo.preferredHeight;
        ScrollView.content.sizeDelta = size;
    }

    public void OnConfirmNote()
    {
        StepApplyMgr.I.Apply(StepApplyPoint.CloseNoteGo);
        // When the server is stopped, closing the note leads to the stop panel rather than back to
        // the login button.
        if (LoginRequest.serverStop)
        {
            ShowServerGo();
        }
        else
        {
            NoteGo.SetActiveEx(false);
            BtnGo.SetActiveEx(true);
        }
    }

    public void OnPrivacyBtnClick()
    {
        PrivacyTip.SetActiveEx(false);
        PrivacyContent.SetActiveEx(true);
        // The policy text is loaded from Resources only on the first open; later opens reuse the
        // text already set.
        if (string.IsNullOrEmpty(PrivacyText.text))
        {
            var textRes = Resources.Load<TextAsset>("PrivacyPolicy");
            PrivacyText.text = textRes.text;
        }
    }

    public void OnClosePrivacyBtnClick()
    {
        PrivacyTip.SetActiveEx(true);
        PrivacyContent.SetActiveEx(false);
    }
}
