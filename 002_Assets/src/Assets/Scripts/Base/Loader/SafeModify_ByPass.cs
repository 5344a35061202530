/*
 * A settings dialog for music, voice and effect volume and for the AVG speed. Awake copies the
 * current values from SettingDataModel into fields, and RefreshUI pushes those fields to the
 * sliders and the speed label and then lays out the option buttons for the current scene. Slider
 * callbacks write each volume to the model at once. Music and effect volume also go to AudioPlayer
 * live. The AVG speed is changed only in the local field until OnConfirm saves it and closes the
 * view.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GameOptionView : ViewController
{
    public UnityEngine.UI.Slider MusicSlider;
    public UnityEngine.UI.Slider VoiceSlider;
    public UnityEngine.UI.Slider EffectSlider;

    public UIText AVGType;

    public RectTransform AniTrans;

    public List<RectTransform> OptionBtnRects = new List<RectTransform>();

    /// <summary>
    /// Volumes are committed on every slider change, but m_avgSpeed stays pending here until
    /// OnConfirm.
    /// </summary>
    private float m_musicVolume;
    private float m_voiceVolume;
    private float m_effectVolume;
    private AVGSpeedType m_avgSpeed;

    private SettingDataModel mSettingDataModel;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The model is read once, so the fields and later RefreshUI calls reflect the model as it
        // was at Awake plus any edits made in this view.
        mSettingDataModel = ModelMgr.GetInstance().GetModel<SettingDataModel>();
        m_musicVolume = mSettingDataModel.MusicVolume;
        m_voiceVolume = mSettingDataModel.VoiceVolume;
        m_effectVolume = mSettingDataModel.EffectVolume;
        m_avgSpeed = mSettingDataModel.AVGSpeed;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        MusicSlider.value = m_musicVolume;
        VoiceSlider.value = m_voiceVolume;
        EffectSlider.value = m_effectVolume;
        // The label text is looked up by the enum's integer value, so each AVGSpeedType value
        // needs a matching SortstringConfig entry.
        AVGType.text = SortstringConfig.GetString(SortType.AVGSpeedType, (int)m_avgSpeed);
        RefreshOptionBtns();
    }

    protected void RefreshOptionBtns()
    {
        if (OptionBtnRects == null || OptionBtnRects.Count < 1)
            return;
        #region 调整页面
        // In AVGScene only button 0 stays visible, centred at x 0. Elsewhere buttons 0 and 1 sit
        // side by side at x 150 and x -150, and button 2 is hidden whenever Request.IsVerifyServer
        // is true.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "AVGScene")
        {
            OptionBtnRects[1].SetActiveEx(false);
            OptionBtnRects[2].SetActiveEx(false);
            OptionBtnRects[0].localPosition = new Vector3(0,-274,0);
        }
        else
        {
            OptionBtnRects[1].SetActiveEx(true);
            OptionBtnRects[2].SetActiveEx(Request.IsVerifyServer ? false : true);
            OptionBtnRects[0].localPosition = new Vector3(150, -274, 0);
            OptionBtnRects[1].localPosition = new Vector3(-150, -274, 0);
        }
        #endregion
    }

    public void NextAVGType()
    {
        // The speed moves one enum value up per call and stops at Fast. Common is the lower stop
        // in LastAVGType.
        if (m_avgSpeed != AVGSpeedType.Fast)
        {
            m_avgSpeed = m_avgSpeed + 1;
            AVGType.text = SortstringConfig.GetString(SortType.AVGSpeedType, (int)m_avgSpeed);
        }
    }
    public void LastAVGType()
    {
        if (m_avgSpeed != AVGSpeedType.Common)
        {
            m_avgSpeed = m_avgSpeed - 1;
            AVGType.text = SortstringConfig.GetString(SortType.AVGSpeedType, (int)m_avgSpeed);
        }
    }
    public void OnMusicChanged(float changedValue)
    {
        m_musicVolume = changedValue;
        // Voice volume, unlike music and effect, is only stored in the model and not pushed to
        // AudioPlayer here.
        mSettingDataModel.SetMusicVolume(m_musicVolume);
        AudioPlayer.SetBGMusicVolume(m_musicVolume);
    }

    public void OnVoiceChanged(float changedValue)
    {
        m_voiceVolume = changedValue;
        mSettingDataModel.SetVoiceVolume(m_voiceVolume);
    }

    public void OnEffectChanged(float changedValue)
    {
        m_effectVolume = changedValue;
        mSettingDataModel.SetEffectVolume(m_effectVolume);
        AudioPlayer.SetEffectVolume(m_effectVolume);
    }

    public void OnConfirm()
    {
        // Closing by any path other than OnConfirm leaves the model's AVG speed unchanged.
        mSettingDataModel.SetAVGSpeed(m_avgSpeed);
        OnCloseClick();
    }

    public void OnSwitchAccountClick()
    {
        LanraLorHelper.SwitchAccount();
    }

    public void OnExchangeClick()
    {
        Navigation.OpenViewAsync<UIGiftCodeView>(false);
    }

    public void OnViewOpenBegan()
    {
        // The view pops to 1.1 scale over 0.1 s, then settles back to 1 over 0.08 s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() => { AniTrans.DOScale(Vector3.one, 0.08f); });
    }

    public void OnViewOpenEnded()
    {
    }

    public void OnViewCloseBegan()
    {
    }

    public void OnViewCloseEnded()
    {
    }
}
