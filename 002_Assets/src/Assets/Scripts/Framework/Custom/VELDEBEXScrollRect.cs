/*
 * Extends Unity's ScrollRect so other code can subscribe to the start and end of a drag through
 * serializable UnityEvents that fire after the base scrolling logic has handled the pointer event.
 */
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 用于当物品存在拖拽事件时，不影响底部ScrollRect
/// </summary>
public class VELDEBEXScrollRect : UnityEngine.UI.ScrollRect
{
    [Serializable]
    public class UnityDragEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }

    public UnityDragEvent onBeginDrag = new UnityDragEvent();
    public UnityDragEvent onEndnDrag = new UnityDragEvent();

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // The base call runs first, so listeners see the scroll state already updated for this
        // drag.
        base.OnBeginDrag(eventData);
        if (onBeginDrag != null)
        {
            onBeginDrag.Invoke(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (onEndnDrag != null)
        {
            onEndnDrag.Invoke(eventData);
        }
    }
}
