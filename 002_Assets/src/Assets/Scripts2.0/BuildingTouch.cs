/*
 * Turns pointer input on a building into tap, long-press and drag outcomes for its BuildingUnit. A
 * press marks the unit as touched and schedules the long-press callback for half a second later. A
 * drag or a release cancels that callback, and a release reports a tap only if no drag happened
 * since the press.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class BuildingTouch : MonoBehaviour
{
    public BuildingUnit Unit;

    bool _isDrag = false;

    public bool IsTouchIn()
    {
        var rect = GetComponent<RectTransform>();
        Vector2 localMousePosition = Vector2.zero;
        // Converts the mouse position into the rect's local space through the tilemap touch
        // camera, so the Contains test compares matching coordinates.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, TilemapInterface.I.TilemapTouch.Camera, out localMousePosition);
        if (rect.rect.Contains(localMousePosition))
        {
            return true;
        }
        return false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Unit == null)
        {
            return;
        }
        Unit.IsTouchDown = true;
        Unit.OnUpDownPointerDown();
        _isDrag = false;
        Invoke("OnPointerLongTouch", 0.5f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        CancelInvoke();
        if (Unit == null)
        {
            return;
        }
        Unit.IsTouchDown = false;
        if (!_isDrag)
        {
            Unit.OnUpDownPointerUp();
        }
        _isDrag = false;
    }

    public void OnPointerLongTouch()
    {
        if(Unit == null)
        {
            return;
        }
        Unit.OnUpDownPointerLongTouch();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _isDrag = true;
        CancelInvoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        _isDrag = true;
        CancelInvoke();
    }
}
