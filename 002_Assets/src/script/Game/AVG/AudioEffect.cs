/*
 * Plays one clip at the settings effect volume, clamped to 0–1, either on enable or once a
 * per-frame delay countdown runs out. Disabling stops it and restores the delay for the next
 * enable.
 */
using UnityEngine;

public class AudioEffect : MonoBehaviour
{
    public AudioClip clip;

    public float delayTime = 0;

    AudioSource audioSource;

    float _time = 0f;
    float audioPos = 0f;

    void Awake()
    {
        if (!audioSource)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        _time = delayTime;

        // Set when SetAudioPos ran before Awake; skipping the delay lets OnEnable, which follows
        // Awake, start at that position at once, while _time keeps the delay OnDisable restores.
        if (audioPos > 0)
        {
            delayTime = 0;
        }
    }

    void OnEnable()
    {
        if (delayTime == 0)
        {
            if (!clip) return;
            audioSource.volume = Mathf.Clamp01(ModelMgr.GetInstance().GetModel<SettingDataModel>().EffectVolume);
            audioSource.clip = clip;
            audioSource.time = audioPos;
            audioSource.Play();
        }
    }

    void Update()
    {
        if (delayTime > 0)
        {
            delayTime -= Time.deltaTime;
            // Plays only on the frame the countdown crosses zero; afterwards delayTime stays at or
            // below zero.
            if (delayTime <= 0)
            {
                if (!clip) return;
                audioSource.volume = Mathf.Clamp01(ModelMgr.GetInstance().GetModel<SettingDataModel>().EffectVolume);
                audioSource.clip = clip;
                audioSource.time = audioPos;
                audioSource.Play();
            }
        }
    }

    void OnDisable()
    {
        audioSource.Stop();
        delayTime = _time;
        audioPos = 0;
    }

    public void SetAudioPos(float time)
    {
        if (audioSource)
        {
            // Seeks only forward: playing at 2s, time 5 jumps to 5, time 1 is ignored.
            if (audioSource.isPlaying && audioSource.time < time)
            {
                audioSource.time = time;
            }
        }
        else
        {
            audioPos = time;
            if(!gameObject.activeSelf)
            {
                gameObject.SetActiveEx(true);
            }
        }
    }
}
