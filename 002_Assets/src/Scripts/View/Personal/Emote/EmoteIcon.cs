/*
 * Shows one emote as a table cell in one of three ways, chosen by emoteType: a static image, a
 * frame-by-frame gif driven from Update, or a Spine animation under SpineNode. SetConfig skips all
 * work when the same emote id is set again, so a playing gif is not restarted. Gif frames are
 * fetched lazily and cached in frameSprites, so after the first loop every frame comes from the
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EmoteIcon : TableViewCell
{
    public static Vector2 CellSize = new Vector2(200, 185);
    
    public UIImage Icon;
    public UIImage BG;
    public RectTransform SpineNode;

    EmoteConfig _config;
    int frameIndex;
    float frame_internal;
    List<SpriteInfo> frameSprites = new List<SpriteInfo>();
    private Vector2 iconSize;

    public bool setNativeSize = true;

    private void Awake()
    {
        iconSize = Icon.rectTransform.sizeDelta;
    }

    /// <summary>
    /// 表情组里的表情，当前选中的显示背景框
    /// </summary>
    public void SetConfigInGroup(EmoteConfig config)
    {
        SetConfig(config);
        // The cell is highlighted only when the group's selected emote has the same id.
        SetSelected(EmoteGroupModel.SelectEmote != null && EmoteGroupModel.SelectEmote.id == config.id);
    }

    public void SetSelected(bool selected)
    {
        BG.enabled = selected;
    }

    public void SetConfig(EmoteConfig config)
    {
        // The same id means there is nothing to do; this keeps the gif playback position when
        // cells are refreshed.
        if (_config != null && _config.id == config.id) return;
        _config = config;
        switch (_config.emoteType)
        {
            case EmoteType.png:
                SpineNode.gameObject.SetActiveEx(false);
                Icon.gameObject.SetActiveEx(true);
                SetEmotePNG();
                break;
            case EmoteType.gif:
                SpineNode.gameObject.SetActiveEx(false);
                Icon.gameObject.SetActiveEx(true);
                // Resetting the timer, index and cache makes a new gif start at frame 0 with its
                // own frames.
                frame_internal = 0;
                frameIndex = 0;
                frameSprites.Clear();
                SetEmoteGif();
                break;
            case EmoteType.spine:
                Icon.gameObject.SetActiveEx(false);
                SpineNode.gameObject.SetActiveEx(true);
                SetEmoteSpine();
                break;
        }
    }

    void SetEmotePNG()
    {
        Icon.spriteInfo = _config.GetIcon();
        if (setNativeSize)
            Icon.SetNativeSize();
    }

    void SetEmoteSpine()
    {
        SpineManager.SetSpineGraphic(SpineNode, _config.res.spine, "animation", string.Empty);
    }

    void SetEmoteGif()
    {
        if (frameIndex < frameSprites.Count)
        {
            Icon.spriteInfo = frameSprites[frameIndex];
        }
        else
        {
            // Frame icons are numbered from 1, so index 0 loads frame 1. Each frame is added once
            // and in order, because the index only ever reaches one past the end of the cache.
            var sprite = _config.GetFrameIcon(frameIndex + 1);
            Icon.spriteInfo = sprite;
            frameSprites.Add(sprite);
        }
        if (setNativeSize)
            Icon.SetNativeSize();
        // The frame's duration is added rather than assigned, so any overshoot carries over: with
        // -0.02 left and a 0.1 duration, the next frame lasts 0.08.
        frame_internal += _config.GetFrameInternal(frameIndex);
    }

    void Update()
    {
        if (_config == null || _config.emoteType != EmoteType.gif)
            return;
         
        // When the timer runs out, the index advances and wraps at frame_count: with 3 frames it
        // plays 0, 1, 2, 0.
        frame_internal -= Time.deltaTime;
        if (frame_internal <= 0)
        {
            frameIndex++;
            if (frameIndex >= _config.res.frame_count)
            {
                frameIndex = 0;
            }
            SetEmoteGif();
        }
    }
}
