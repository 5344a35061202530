/*
 * In-battle options dialog that pauses the battle while it is open and edits audio volumes and
 * battle speed. Start pauses the ECS, saves Time.timeScale and sets it to zero, and OnCloseClick
 * undoes both, so the battle only resumes when the dialog closes through OnCloseClick. The slider
 * callbacks write each volume into the setting model, and music and effects are also passed to the
 * audio player. Exiting asks for confirmation first and then ends the battle through the lose
 * path, while the editor-only test button forces a win.
 */
using static BattleECS;
using UnityEngine;
using UnityEngine.UI;

public class BattleOptionView : ViewController
{
    public UIText RoundText;
    public UIText BattleNmae;
    public UIText GoldValue;
    public UIText SoulValue;
    public UIText BoxN;
    public UIText BoxR;
    public UIText BoxSR;
    public UIText BoxSSR;

    public Slider MusicSlider;
    public Slider VoiceSlider;
    public Slider EffectSlider;

    public Toggle SpeedToggle;

    public VELDEBEXButton BtnExit;
    public GameObject BtnTestWin;

    private float m_musicVolume;
    private float m_voiceVolume;
    private float m_effectVolume;
    private float m_timeScale;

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
        // The setting model is fetched in Awake so it is ready when Start fills the sliders.
        mSettingDataModel = ModelMgr.GetInstance().GetModel<SettingDataModel>();

        if (Utils.Platform == RunPlatform.UnityEditor)
        {
            BtnTestWin.SetActiveEx(true);
        }
    }

    // Use this for initialization
    void Start()
    {
        ECS.Paused = true;
        // The current scale is saved before it is zeroed, so the speed in use before pausing comes
        // back on close.
        m_timeScale = Time.timeScale;
        Time.timeScale = 0;
        GameOption.BattleViewOpen = true;

        // Only battles started from a map event show a name and can block exiting; the name is the
        // explore tag reached through the event's explore_id.
        if (QuestRequest.BattleEventId > 0)
        {
            BattleNmae.text = ConfigModel<MapExploreConfig>.Get(
                 ConfigModel<MapEventConfig>.Get(QuestRequest.BattleEventId).explore_id).explore_tag;
            if (QuestRequest.HaveMultyBoss)
            {
                // When there are several bosses, the exit button's second child is shown and the
                // button itself is disabled.
                BtnExit.transform.GetChild(1).SetActiveEx(true);
                BtnExit.enabled = false;
            }
        }
        MusicSlider.value = mSettingDataModel.MusicVolume;
        VoiceSlider.value = mSettingDataModel.VoiceVolume;
        EffectSlider.value = mSettingDataModel.EffectVolume;

        // Any speed level above zero shows the toggle as on.
        SpeedToggle.isOn = GameOption.BattleSpeedLevel > 0;
    }


    public void OnBattleBGM(float value)
    {
        m_musicVolume = value;
        mSettingDataModel.SetMusicVolume(m_musicVolume);
        AudioPlayer.SetBGMusicVolume(m_musicVolume);
    }

    public void OnBattleEffect(float value)
    {
        m_effectVolume = value;
        mSettingDataModel.SetEffectVolume(m_effectVolume);
        AudioPlayer.SetEffectVolume(m_effectVolume);
    }

    public void OnBattleVoice(float value)
    {
        m_voiceVolume = value;
        // Voice volume is only stored; no audio player call is made for it.
        mSettingDataModel.SetVoiceVolume(m_voiceVolume);
    }

    public void OnAutoBattle(bool v)
    {
        Utils.Log("OnAutoBattle:" + v);
    }
    
    public void OnSpeedUp(bool v)
    {
        // The toggle state picks both the click sound and which speed-button handler runs.
        if (v)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button006");
            ECS.UI.BtnSpeed.OnNormalClick();
        }
        else
        {
            AudioPlayer.PlayUIClick("Sound/ui/button012");
            ECS.UI.BtnSpeed.OnSelectedClick();
        }
    }

    // 退出战斗
    public void OnExitBattleClick()
    {
        AlertHelper.Ask(TextConfig.Tr(ECS.Stage.mainBattleConfig.exit_text), TextAnchor.MiddleCenter,
            () =>
            {
                // The repeat-battle reward and flag are set before the battle is reported as lost.
                BattleHelper.RepeatBattleReward = null;
                BattleHelper.NextRepeatStop = true;
                ECS.Progress.OnBattleLoseClick();
            }, null, TextConfig.Tr(10101036));
    }

    public void OnBattleWinClick()
    {
        ECS.View.click_index = 100;
        // The winner status is set before the win handler runs, so that handler sees a won battle.
        ECS.Winner.status = Com_Winner.Status.Win;
        ECS.Progress.OnBattleWinClick();
    }

    public override void OnCloseClick()
    {
        ECS.Paused = false;
        // Restores the time scale that Start saved before the dialog closes.
        Time.timeScale = m_timeScale;
        GameOption.BattleViewOpen = false;
        base.OnCloseClick();

    }
}
