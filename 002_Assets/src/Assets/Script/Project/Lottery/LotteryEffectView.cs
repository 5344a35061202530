/*
 * Plays the gacha reveal as a click-driven state machine over LotteryRequest.LotteryTrumps.
 * OnScreenClick moves _state from Start to Lottery. For each result it then goes to ShowRole
 * (Live2D role with voice), to ShowChip (shard effect) or straight on to the next result, and
 * after the last one CloseEffect leaves the scene. Timed steps are scheduled through Active and
 * UnActive coroutines, and scheduling a null target works as the end marker that clears _animating
 * and resets Time.timeScale. While _animating is set, clicks don't advance the state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using AVG;

public class LotteryEffectView : ViewController
{
    public SpriteRenderer Bg1;
    public SpriteRenderer Bg2;
    public GameObject E_light;
    public List<GameObject> E_lights = new List<GameObject>();
    public GameObject E_glow;
    public UISpriteRenderer E_glow_thing;
    public UISpriteRenderer E_glow_thing_rarity;
    public List<GameObject> E_glow_eff_things;
    public GameObject E_glow_first;
 
    public GameObject E_extract_ten;
  
    public List<LotteryEffectBall> E_extract_ten_balls;

    public GameObject E_extract_ten_open;
    public GameObject E_extract_ten_open2;
    public LotteryEffectBall E_extract_ten_open_ball;
    public GameObject E_extract_ten_boom;
    public List<GameObject> E_extract_ten_boom_things;

    public Live2DRole Role;
    public UIText RoleTip;
    public GameObject TipGo;
    public AudioSource RoleAudio;
    public AudioEffect BoomAudio;

    public GameObject SuiEfffectGo;
    public UISpriteRenderer[] IconRenders;


    private State _state;
    /// <summary>
    /// True while a step is playing; it is cleared by a null-target ActiveDelay or UnActiveDelay,
    /// or by the end of SetRole.
    /// </summary>
    private bool _animating;
    /// <summary>
    /// Index into LotteryRequest.LotteryTrumps of the result being revealed.
    /// </summary>
    private int _index;
    /// <summary>
    /// Read only by OnClick and OnClick2; OnScreenClick picks single or multi timing from the
    /// result count instead.
    /// </summary>
    private bool _is10 = true;

    private void Start()
    {
        Bg1.gameObject.SetActiveEx(true);
        Bg2.gameObject.SetActiveEx(false);

        _state = State.Start;
    }

    protected override void OnDestroy()
    {
        if (RoleAudio.clip != null)
        {
            AudioLoadMgr.I.Destroy(RoleAudio.clip);
        }

        // Time.timeScale is global, so a 4x fast-forward started by OnScreenClick would otherwise
        // last after this view is gone.
        Time.timeScale = 1;

        base.OnDestroy();
    }

    /// <summary>
    /// Shows obj at once or after delay seconds, then calls cb.
    /// </summary>
    public void Active(GameObject obj, float delay = 0f, Callback cb = null)
    {
        // The boom sound starts 1.5 s before the boom effect, clamped at zero: a boom at 6.5 s
        // plays audio at 5 s, and a boom at 1.5 s plays it at once.
        if (obj == E_extract_ten_boom)
        {
            Active(BoomAudio.gameObject, Mathf.Max(0f, delay - 1.5f));
        }
        if (delay > 0f)
        {
            StartCoroutine(ActiveDelay(obj, delay, cb));
        }
        else
        {
            // Switching off and then on makes the object enable again even if it was already
            // active.
            obj.SetActiveEx(false);
            obj.SetActiveEx(true);
            if (cb != null)
            {
                cb();
            }
        }
    }

    public void UnActive(GameObject obj, float delay = 0f)
    {
        if (delay > 0f)
        {
            StartCoroutine(UnActiveDelay(obj, delay));
        }
        else
        {
            obj.SetActiveEx(false);
        }
    }

    /// <summary>
    /// Hides obj at once, waits delay seconds of scaled time (so a 4x timeScale shortens the wait),
    /// then shows it and calls cb.
    /// </summary>
    IEnumerator ActiveDelay(GameObject obj, float delay, Callback cb)
    {
        if (obj != null)
        {
            obj.SetActiveEx(false);
        }

        yield return new WaitForSeconds(delay);

        // A null obj is the end-of-step marker: it unlocks clicks and restores normal speed.
        if (obj != null)
        {
            obj.SetActiveEx(true);
            if (cb != null)
            {
                cb();
            }
        }
        else
        {
            _animating = false;
            Time.timeScale = 1;
            if (cb != null)
            {
                cb();
            }
        }
    }

    /// <summary>
    /// Waits and then hides obj; a null obj ends the step in the same way as ActiveDelay.
    /// </summary>
    IEnumerator UnActiveDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (obj != null)
        {
            obj.SetActiveEx(false);
        }
        else
        {
            _animating = false;
            Time.timeScale = 1;
        }
    }

    public void SetIs10Lottery(bool v)
    {
        _is10 = v;
    }

    public void OnScreenClick()
    {
        // Mid-step clicks never advance. In Lottery, once _index is past the first result, they
        // speed time to 4x and call BoomAudio.SetAudioPos(1f).
        if (_animating)
        {
            switch (_state)
            {
                case State.Start:
                    break;
                case State.Lottery:
                    if (_index > 0)
                    {
                        Time.timeScale = 4f;
                        BoomAudio.SetAudioPos(1f);
                    }
                    break;
                case State.ShowRole:
                    break;
                case State.ShowChip:
                    break;
            }

            return;
        }

        // A click that gets here starts a new step, so the tip is hidden and further clicks are
        // locked until that step's end marker fires.
        TipGo.SetActiveEx(false);
        _animating = true;
        switch (_state)
        {
            case State.Start:
                SetLightRarity();

                Bg1.gameObject.SetActiveEx(false);
                Bg2.gameObject.SetActiveEx(true);
                Active(E_light);

                _index = 0;
                // The first result's art is loaded before any reveal starts.
                if (LotteryRequest.LotteryTrumps.Count > 0)
                {
                    SetConfig(LotteryRequest.LotteryTrumps[_index].config);
                }

                // One result shows the glow and unlocks at 1 s. Otherwise the multi sequence runs:
                // bundle at 2 s, opening at 5 s, boom and glow at 6.5 s, unlock at 7 s.
                if (LotteryRequest.LotteryTrumps.Count == 1)
                {
                    Active(E_glow, 1f);

                    Active(null, 1f);
                }
                else
                {
                    Active(E_extract_ten, 2f);

                    Active(E_extract_ten_open, 5f);
                    Active(E_extract_ten_open2, 5f);
                    Active(E_extract_ten_boom, 6.5f);
                    Active(E_glow, 6.5f);
                    Active(null, 7f);

                    // Each ball takes the rarity of the matching result, so E_extract_ten_balls
                    // needs at least as many entries as there are results.
                    for (int i = 0; i < LotteryRequest.LotteryTrumps.Count; ++i)
                    {
                        var trump = LotteryRequest.LotteryTrumps[i].config;
                        E_extract_ten_balls[i].SetRarity(trump.rarity);
                    }
                }


                _state = State.Lottery;
                break;
            case State.Lottery:
                // haveRole gets the full role presentation; otherwise a role_id above zero gets
                // the shard effect; otherwise the next result plays.
                if (LotteryRequest.LotteryTrumps[_index].haveRole)
                {
                    _state = State.ShowRole;
                    StartCoroutine(SetRole(LotteryRequest.LotteryTrumps[_index]));
                }
                else if (LotteryRequest.LotteryTrumps[_index].config.role_id > 0)
                {
                    _state = State.ShowChip;
                    SetRoleChip(LotteryRequest.LotteryTrumps[_index]);
                }
                else
                {
                    _index += 1;
                    ShowNextPoint();
                }
                break;
            case State.ShowRole:
                // Closing a role or shard view hides it, moves to the next result and returns to
                // Lottery before the reveal replays.
                _index += 1;
                E_glow_first.SetActiveEx(false);
                RoleAudio.gameObject.SetActiveEx(false);
                Role.SetActiveEx(false);
                _state = State.Lottery;
                ShowNextPoint();
                break;
            case State.ShowChip:
                _index += 1;
                SuiEfffectGo.SetActiveEx(false);
                _state = State.Lottery;
                ShowNextPoint();
                break;
        }
    }

    /// <summary>
    /// After the last result (for example _index reaching 10 with 10 results) it leaves through
    /// CloseEffect. Otherwise it plays the shorter reveal: opening now, boom and glow at 1.5 s,
    /// unlock at 2 s.
    /// </summary>
    private void ShowNextPoint()
    {
        if (_index >= LotteryRequest.LotteryTrumps.Count)
        {
            CloseEffect();
        }
        else
        {
            SetConfig(LotteryRequest.LotteryTrumps[_index].config);


            E_glow.SetActiveEx(false);
            Active(E_extract_ten_open);
            Active(E_extract_ten_open2);
            Active(E_extract_ten_boom, 1.5f);
            Active(E_glow, 1.5f);
            Active(null, 2f);
        }
    }

    /// <summary>
    /// Jumps to guide config 100011 when Results[1].GuideId is at or below 100010; otherwise it
    /// switches to MainScene.
    /// </summary>
    public void CloseEffect()
    {
        if (UserModel<GuideModel, GuideConfig>.User.Results[1].GuideId <= 100010)
        {
            ConfigModel<GuideConfig>.Get(100011).JumpTo();
        }
        else
        {
            // 防止出现无法点击主场景的问题
            NavigateController.SwitchScene<MainScene>(true);
        }
    }

    /// <summary>
    /// Lights the one of four E_lights that matches the highest rarity among all results; for
    /// example, rarities 2, 4 and 3 light E_lights[3]. With no results, rarity stays 0 and every
    /// light goes off.
    /// </summary>
    public void SetLightRarity()
    {
        int rarity = 0;
        foreach (var item in LotteryRequest.LotteryTrumps)
        {
            if (rarity < item.config.rarity)
            {
                rarity = item.config.rarity;
            }
        }

        for (int i = 0; i < 4; ++i)
        {
            E_lights[i].SetActiveEx(rarity - 1 == i);
        }
    }

    /// <summary>
    /// Points the glow card, rarity badge and opening ball at one result, and enables only the glow
    /// and boom effects whose 1-based slot equals cfg.rarity.
    /// </summary>
    public void SetConfig(TrumpConfig cfg)
    {
        E_glow_thing.spriteInfo = cfg.GetIconBig();
        E_glow_thing_rarity.spriteInfo = cfg.GetRarityIcon();

        E_extract_ten_open_ball.SetRarity(cfg.rarity);

        for (int i = 0; i < 4; ++i)
        {
            if (cfg.rarity == (i + 1))
            {
                E_glow_eff_things[i].SetActiveEx(true);
                E_extract_ten_boom_things[i].SetActiveEx(true);
            }
            else
            {
                E_glow_eff_things[i].SetActiveEx(false);
                E_extract_ten_boom_things[i].SetActiveEx(false);
            }
        }
    }

    /// <summary>
    /// Loads the role's default-skin Live2D model and fills in its voice line, then waits 2.5 s. It
    /// then shows the role, starts the debut motion and plays the introduce voice at the user's
    /// voice volume. It schedules no end marker, so it shows the tip, hides the glow and unlocks
    /// clicks itself.
    /// </summary>
    public IEnumerator SetRole(TrumpLottery trump)
    {
        int role_id = trump.config.role_id;
        E_glow_first.SetActiveEx(true);
        Role.transform.localPosition = Vector3.zero;
        ConfigModel<RoleConfig>.Get(role_id).GetDefaultSkin().UpdateLive2D(Role, 0, go =>
        {
            // The loaded model stays hidden on the BG sorting layer until the timed steps below
            // show it.
            Role.SetActiveEx(false);
            Role.SetOrder("BG", 0);
        });

        string roleName = ConfigModel<RoleConfig>.Get(role_id).role_name;
        string trumoName = trump.config.trump_name;
        RoleTip.text = ConfigModel<RoleCharaGalleryConfig>.Get(role_id).voice_get;

        yield return Yielders.GetWaitForSeconds(2.5f);

        Role.gameObject.SetActiveEx(true);
        yield return Yielders.GetWaitForSeconds(0.1f);

        Role.SetMotion("debut", false, string.Empty);
        yield return Yielders.GetWaitForSeconds(0.02f);
        // The previous clip is released before the next one loads, and OnDestroy releases
        // whichever clip is left.
        if (RoleAudio.clip != null)
        {
            AudioLoadMgr.I.Destroy(RoleAudio.clip);
        }
        RoleAudio.clip = AudioLoadMgr.I.LoadSync(ConfigModel<RoleConfig>.Get(role_id).GetIntroduceVoicePath());
        RoleAudio.Stop();
        RoleAudio.volume = ModelMgr.GetInstance().GetModel<SettingDataModel>().VoiceVolume;
        RoleAudio.loop = false;
        RoleAudio.gameObject.SetActiveEx(true);

        RoleAudio.Play();
        yield return Yielders.GetWaitForSeconds(0.02f);

        Role.SetActiveEx(true);
        yield return Yielders.GetWaitForSeconds(0.02f);

        TipGo.SetActiveEx(true);
        E_glow.SetActiveEx(false);
        _animating = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Shows the icon of the item the role decomposes into. It loads the effect's asset bundle,
    /// moves its sprite to the Effect layer, and overwrites IconRenders slot 0 with that sprite's
    /// renderer on every call. Every non-null slot gets the icon. The glow hides after 0.5 s and
    /// clicks unlock after 3 s.
    /// </summary>
    public void SetRoleChip(TrumpLottery lottery)
    {
        var roleCfg = ConfigModel<RoleConfig>.Get(lottery.config.role_id);
        var shardCfg = roleCfg.Decompose.Unit.GetItemConfig();
        SpriteInfo spriteInfo = shardCfg.GetIcon();

        AssetBundleLoader suiAbl = SuiEfffectGo.GetComponent<AssetBundleLoader>();
        suiAbl.Load();
        var spriteRender = suiAbl.Find<SpriteRenderer>("Particle System/bg (2)/Sprite");
        spriteRender.sortingLayerName = "Effect";
        spriteRender.sortingOrder = 1;

        IconRenders[0] = spriteRender.GetOrAddComponent<UISpriteRenderer>();

        foreach (var icon in IconRenders)
        {
            if (icon != null)
            {
                icon.spriteInfo = spriteInfo;
            }
        }

        SuiEfffectGo.SetActiveEx(true);

        UnActive(E_glow, 0.5f);

        Active(null, 3f);
    }

    /// <summary>
    /// Replays the opening timing for a multi or single draw chosen by _is10; it neither changes
    /// _state nor schedules an end marker.
    /// </summary>
    public void OnClick()
    {
        if (_is10)
        {
            Active(E_light);
            Active(E_extract_ten, 2f);

            Active(E_extract_ten_open, 6f);
            Active(E_extract_ten_open2, 6f);
            Active(E_extract_ten_boom, 7.5f);
            Active(E_glow, 7.5f);
        }
        else
        {
            Active(E_light, 0);
            Active(E_glow, 3f);
        }
    }

    /// <summary>
    /// Replays only the open-and-boom part for a multi draw, or shows E_glow_first for a single
    /// draw.
    /// </summary>
    public void OnClick2()
    {
        if (_is10)
        {
            E_light.SetActiveEx(false);
            Active(E_extract_ten_open);
            Active(E_extract_ten_open2);
            Active(E_extract_ten_boom, 1.5f);
            Active(E_glow, 1.6f);
        }
        else
        {
            Active(E_glow_first);
        }
    }

    /// <summary>
    /// Leaves at once through the same exit used after the last result.
    /// </summary>
    public void OnSkipClick()
    {
        CloseEffect();
    }

    /// <summary>
    /// Shares a screen capture with localized title and text through ShareSDKHelp.
    /// </summary>
    public void OnShare()
    {
        ShareData shareData = new ShareData();
        shareData.type = ShareShowType.Text_Image;
        shareData.title = TextConfig.Tr(11400031);
        shareData.text = string.Format(TextConfig.Tr(11400032));
        ShareSDKHelp.I.ShareByCaptureScreen(shareData);
    }

    /// <summary>
    /// Start is before the first click, Lottery reveals result _index, and ShowRole and ShowChip
    /// mean a role or shard view is open for that result.
    /// </summary>
    public enum State
    {
        Start,
        Lottery,
        ShowRole,
        ShowChip
    }
}
