/*
 * Input field that raises select and deselect events and plays a click sound on select. On
 * selection, the text is first replaced with what LocalizationMgr returns for it, and then the
 * base selection, the onSelect event and the sound run in that order.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class UnitySelectEvent : UnityEvent<BaseEventData> { }
public class VELDEBEXInputField : InputField
{
    public AudioClip onSelectAudioClip;

    public string onSelectAudioClipPath;
    public UnitySelectEvent onSelect = new UnitySelectEvent();

    public UnitySelectEvent onDeselect = new UnitySelectEvent();

    public override void OnSelect(BaseEventData eventData)
    {
        // The current text itself is passed as the lookup key, so the base selection sees the
        // replaced text.
        this.text = LocalizationMgr.I.GetLanguage(this.text);
        base.OnSelect(eventData);
        if(onSelect != null)
        {
            onSelect.Invoke(eventData);
        }

        // An assigned clip wins; the path is used only when no clip is set and the path is
        // non-empty.
        if (onSelectAudioClip != null)
        {
            AudioPlayer.PlayUIClick(onSelectAudioClip);
        }
        else if (!string.IsNullOrEmpty(onSelectAudioClipPath))
        {
            AudioPlayer.PlayUIClick(onSelectAudioClipPath);
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        // The base deselection runs before listeners are told.
        base.OnDeselect(eventData);
        if (onDeselect != null)
        {
            onDeselect.Invoke(eventData);
        }
    }
}
