/*
 * Startup screen that, on a local server build, shows an address panel prefilled from PlayerPrefs
 * and stops the animator; otherwise it hides the panel and runs the animator. Confirming sets the
 * request URL, saves the input, then closes the loading view before the update-view step and the
 * startup jump logic run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartupView : ViewController
{
    /// <summary>
    /// 动画器
    /// </summary>
    public Animator Anim;

    public GameObject CCGGO;
    public GameObject LocalGroup;
    public InputField IpInput;
    public Toggle IsFullIpInput;
    public Toggle Download;
    public UIImage img;

    private float aniTime = 3f;
    public StartupView()
    {
    }

    protected override void Awake()
    {
    }

    private void Start()
    {
        StepApplyMgr.I.Apply(StepApplyPoint.StartupViewAwake);
        StepApplyMgr.I.Apply(StepApplyPoint.StartupViewStart);
        if (Utils.IsLocalServer)
        {
            // Restores the address saved by a previous OnOkClick, with a default when none is
            // stored.
            IpInput.text = PlayerPrefs.GetString("local_url", "192.168.31.100");
            IsFullIpInput.isOn = PlayerPrefs.GetInt("local_full_url", 0) == 1;
            CCGGO.SetActiveEx(true);
            Anim.enabled = false;
        }
        else
        {
            CCGGO.SetActiveEx(false);
            Anim.enabled = true;
        }
    }

    public override void OnCloseClick()
    {
        // On a local server, closing does nothing, so the address panel stays up.
        if (!Utils.IsLocalServer)
        {
            ShowStartupAnimation();
        }
    }

    public void OnOkClick()
    {
        if (IsFullIpInput.isOn)
        {
            Request.SetURL(IpInput.text);
        }
        else
        {
            Request.SetURL("http://" + IpInput.text + "/index.php/venue/");
        }
        PlayerPrefs.SetString("local_url", IpInput.text);
        PlayerPrefs.SetInt("local_full_url", IsFullIpInput.isOn ? 1 : 0);
        ShowStartupAnimation();
    }

    private void ShowStartupAnimation()
    {
        EnterToNextProcedure();
    }

    /// <summary>
    /// 进入到下一个流程
    /// </summary>
    private void EnterToNextProcedure()
    {
        //进入更新界面
        LoadingView.Close();

        StepApplyMgr.I.Apply(StepApplyPoint.OpenUpdateView);
        AlertHelper.StartupJumpLogic();
    }
}
