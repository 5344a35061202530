/*
 * Turns pointer presses and drags into a handle position kept inside Base and reports it as two
 * 0–1 fractions. Each pointer handler snaps the Handle's world position to the pointer.
 * MoveHandleTo then clamps that position in Base's local space and fires OnValueChanged.
 * SetHandlePerc places the handle from fractions without firing the event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class DragRect : MonoBehaviour, IPointerDownHandler, IEndDragHandler, IDragHandler {
    public RectTransform Base;
    public RectTransform Handle;
    public DragRectEvent OnValueChanged = new DragRectEvent();

    private void MoveHandleTo(Vector3 pos) {
        // The handle's centre may travel (Base size − Handle size)/2 to either side of Base's
        // centre, so the handle never sticks out of Base.
        if(pos.x < -(Base.sizeDelta.x - Handle.sizeDelta.x) / 2) {
            pos.x = -(Base.sizeDelta.x - Handle.sizeDelta.x) / 2;
        }
        if(pos.x > (Base.sizeDelta.x - Handle.sizeDelta.x) / 2) {
            pos.x = (Base.sizeDelta.x - Handle.sizeDelta.x) / 2;
        }

        if(pos.y < -(Base.sizeDelta.y - Handle.sizeDelta.y) / 2) {
            pos.y = -(Base.sizeDelta.y - Handle.sizeDelta.y) / 2;
        }
        if(pos.y > (Base.sizeDelta.y - Handle.sizeDelta.y) / 2) {
            pos.y = (Base.sizeDelta.y - Handle.sizeDelta.y) / 2;
        }
        Handle.localPosition = pos;
        // Shifts the position to a 0-based offset and divides it by the full travel: Base width
        // 200 and Handle width 40 give a travel of 160, so pos.x 30 becomes 110/160 = 0.6875.
        float x = (pos.x + (Base.sizeDelta.x - Handle.sizeDelta.x) / 2);
        float y = (pos.y + (Base.sizeDelta.y - Handle.sizeDelta.y) / 2);
        OnValueChanged.Invoke(x / (Base.sizeDelta.x - Handle.sizeDelta.x), y / (Base.sizeDelta.y - Handle.sizeDelta.y));
    }

    public void SetHandlePerc(float x, float y) {
        Vector2 targetPos = new Vector2((Base.sizeDelta.x - Handle.sizeDelta.x) * x, (Base.sizeDelta.y - Handle.sizeDelta.y) * y);
        targetPos.x -= (Base.sizeDelta.x - Handle.sizeDelta.x) / 2;
        targetPos.y -= (Base.sizeDelta.y - Handle.sizeDelta.y) / 2;
        Handle.localPosition = targetPos;
    }

    public void OnPointerDown(PointerEventData eventData) {
        Handle.position = eventData.position;
        MoveHandleTo(Handle.localPosition);
    }

    public void OnDrag(PointerEventData eventData) {
        Handle.position = eventData.position;
        MoveHandleTo(Handle.localPosition);
    }

    public void OnEndDrag(PointerEventData eventData) {
        Handle.position = eventData.position;
        MoveHandleTo(Handle.localPosition);
    }
}
