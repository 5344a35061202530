/*
 * Static front end for three sound channels kept under one persistent "AudioPlayer" root: a
 * looping BGM player with volume fades, a shared effect player for one-shots, and a voice player
 * that is recreated for each line. Create makes players lazily, clips come from AudioLoadMgr, and
 * each player's Update drives its fades using unscaled time.
 */
using UnityEngine;

/// <summary>
/// 声音播放: 背景音乐(可淡入淡出)、界面音效、角色语音(CV); 音量取本地设置
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    public const string BGMPath = "Sound/bgm/";

    private static GameObject _root;
    private static AudioPlayer _bgm;
    private static AudioPlayer _effect;
    private static AudioPlayer _cv;

    /// <summary>
    /// A value of -1 marks a volume not yet read from LocalData; the properties below read it on
    /// first use and default to 1.
    /// </summary>
    private static float _musicVolume = -1f;
    private static float _effectVolume = -1f;

    public AudioSource Source;

    private float _fadeDuration;
    private float _fadeTime;
    private float _fadeFrom;
    private float _fadeTo;
    private bool _stopAfterFade;

    private static float MusicVolume
    {
        get
        {
            if (_musicVolume < 0f) _musicVolume = LocalData.GetFloat(LocalDataType.MusicVolume, 1f);
            return _musicVolume;
        }
    }

    private static float EffectVolume
    {
        get
        {
            if (_effectVolume < 0f) _effectVolume = LocalData.GetFloat(LocalDataType.EffectVolume, 1f);
            return _effectVolume;
        }
    }

    private static AudioPlayer Create(string name)
    {
        if (_root == null)
        {
            _root = new GameObject("AudioPlayer");
            DontDestroyOnLoad(_root);
        }
        GameObject go = new GameObject(name);
        go.transform.SetParent(_root.transform, false);
        AudioPlayer player = go.AddComponent<AudioPlayer>();
        player.Source = go.AddComponent<AudioSource>();
        return player;
    }

    public static void PlayUIClick(string path)
    {
        PlayUIClick(AudioLoadMgr.I.LoadSync(path));
    }

    public static void PlayUIClick(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        if (_effect == null)
        {
            _effect = Create("Effect");
        }
        _effect.Source.volume = EffectVolume;
        // PlayOneShot lets clicks overlap on the single effect source; the volume is reapplied
        // from the cached setting on each call.
        _effect.Source.PlayOneShot(clip);
    }

    public static void PlayBGM(string name, float fadeIn = 0f)
    {
        AudioClip clip = AudioLoadMgr.I.LoadSync(BGMPath + name);
        if (clip == null)
        {
            return;
        }
        if (_bgm == null)
        {
            _bgm = Create("BGM");
            _bgm.Source.loop = true;
        }
        // Asking for the clip that is already playing does nothing, unless it is fading out; in
        // that case the clip restarts and the pending stop is replaced.
        if (_bgm.Source.clip == clip && _bgm.Source.isPlaying && !_bgm._stopAfterFade)
        {
            return;
        }
        _bgm.Source.clip = clip;
        _bgm.Source.Play();
        // With fadeIn 0 the volume jumps straight to MusicVolume; otherwise it rises from 0, so
        // fadeIn 2 gives half volume after one second.
        _bgm.Fade(fadeIn > 0f ? 0f : MusicVolume, MusicVolume, fadeIn, false);
    }

    public static void StopBGM(float fadeOut = 0f)
    {
        if (_bgm == null || !_bgm.Source.isPlaying)
        {
            return;
        }
        // The fade starts from the current volume rather than MusicVolume, so a stop during a
        // fade-in begins where that fade had reached.
        _bgm.Fade(_bgm.Source.volume, 0f, fadeOut, true);
    }

    /// <summary>
    /// 播放角色语音, 同时只有一条
    /// </summary>
    public static AudioPlayer PlayCV(string path)
    {
        // The previous voice is stopped and destroyed first, even when the new clip fails to load
        // and null is returned.
        StopCV();
        AudioClip clip = AudioLoadMgr.I.LoadSync(path);
        if (clip == null)
        {
            return null;
        }
        _cv = Create("CV");
        _cv.Source.clip = clip;
        _cv.Source.volume = LocalData.GetFloat(LocalDataType.VoiceVolume, 1f);
        _cv.Source.Play();
        return _cv;
    }

    public static void StopCV()
    {
        if (_cv != null)
        {
            _cv.SetVoiceDesrtoy();
        }
    }

    public static void SetEffectVolume(float volume)
    {
        _effectVolume = volume;
        if (_effect != null)
        {
            _effect.Source.volume = volume;
        }
    }

    public static void SetBGMusicVolume(float volume)
    {
        _musicVolume = volume;
        // During a fade-out the new value is only stored, and FadeEnd applies it after stopping;
        // otherwise any running fade-in is cancelled and the volume applies at once.
        if (_bgm != null && !_bgm._stopAfterFade)
        {
            _bgm._fadeDuration = 0f;
            _bgm.Source.volume = volume;
        }
    }

    /// <summary>
    /// 停止并销毁这条语音
    /// </summary>
    public void SetVoiceDesrtoy()
    {
        if (Source != null)
        {
            Source.Stop();
        }
        if (_cv == this)
        {
            _cv = null;
        }
        Destroy(gameObject);
    }

    private void Fade(float from, float to, float duration, bool stop)
    {
        _fadeFrom = from;
        _fadeTo = to;
        _fadeDuration = duration;
        _fadeTime = 0f;
        _stopAfterFade = stop;
        // A zero or negative duration finishes at once instead of dividing by zero in Update.
        if (duration <= 0f)
        {
            FadeEnd();
        }
        else
        {
            Source.volume = from;
        }
    }

    private void FadeEnd()
    {
        _fadeDuration = 0f;
        Source.volume = _fadeTo;
        if (_stopAfterFade)
        {
            _stopAfterFade = false;
            Source.Stop();
            // After a stop the source returns to the music volume, so it does not stay at the
            // fade's zero target.
            Source.volume = MusicVolume;
        }
    }

    void Update()
    {
        if (_fadeDuration <= 0f)
        {
            return;
        }
        // Unscaled time keeps fades running while Time.timeScale is 0.
        _fadeTime += Time.unscaledDeltaTime;
        if (_fadeTime >= _fadeDuration)
        {
            FadeEnd();
        }
        else
        {
            Source.volume = Mathf.Lerp(_fadeFrom, _fadeTo, _fadeTime / _fadeDuration);
        }
    }
}
