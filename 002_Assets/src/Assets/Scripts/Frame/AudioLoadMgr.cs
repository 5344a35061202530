/*
 * Caches AudioClips loaded from Resources by path, so repeated LoadSync calls for one path return
 * the same clip. A null or empty path returns null without touching the cache, and a cached null
 * or unloaded clip is loaded again. Destroy drops the clip's cache entry through a linear search
 * and then unloads it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音频加载: 同一路径的声音只加载一份
/// </summary>
public class AudioLoadMgr
{
    private static AudioLoadMgr _instance;

    public static AudioLoadMgr I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AudioLoadMgr();
            }
            return _instance;
        }
    }

    private Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

    public AudioClip LoadSync(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        AudioClip clip;
        if (!_clips.TryGetValue(path, out clip) || clip == null)
        {
            clip = Resources.Load<AudioClip>(path);
            _clips[path] = clip;
        }
        return clip;
    }

    public void Destroy(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        string key = null;
        foreach (KeyValuePair<string, AudioClip> kv in _clips)
        {
            if (kv.Value == clip)
            {
                key = kv.Key;
                break;
            }
        }
        if (key != null)
        {
            _clips.Remove(key);
        }
        // The clip is unloaded even when no cache entry held it.
        Resources.UnloadAsset(clip);
    }
}
