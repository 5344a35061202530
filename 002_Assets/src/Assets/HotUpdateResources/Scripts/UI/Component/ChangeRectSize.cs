/*
 * Animates a RectTransform's sizeDelta toward a target over a duration, and runs only while the
 * component is enabled. ChangeSize stores the target and enables the component. Each Update eases
 * the current size toward the target and sends "UpdateRectSize" upward; when time runs out it
 * snaps to the target, disables itself and sends "UpdateRectSizeOver". SetPivot chooses a top or
 * bottom pivot from where the rect's top edge sits relative to the target height.
 */
using UnityEngine;

public class ChangeRectSize : MonoBehaviour
{
    RectTransform Rect;
    Vector2 EndSize;
    Vector2 CurrentSize;
    float Duration;
    float LerpScale;
    private void Awake()
    {
        Rect = GetComponent<RectTransform>();
    }
    public void ChangeSize(Vector2 endSize, float duration)
    {
        // Rect is cached in Awake, so a null means the object has no RectTransform; the component
        // then switches off.
        if (Rect == null)
        {
            Utils.LogError(name + "非界面UI");
            enabled = false;
            return;
        }
        enabled = true;
        EndSize = endSize;
        Duration = duration;
        CurrentSize = Rect.sizeDelta;
        LerpScale = 1 / duration;
    }
    public void SetPivot()
    {
        // Y of the rect's top edge, computed from its anchored position, height and pivot.
        var top = Rect.anchoredPosition.y + Rect.sizeDelta.y * (1 - Rect.pivot.y);
        var virtualHei = top - EndSize.y;
        //以上边界为准
        if (virtualHei >= -375)
        {
            Rect.pivot = new Vector2(0.5f, 1);
        }
        //以下边界为准
        else if (top <= 375)
        {
            Rect.pivot = new Vector2(0.5f, 0);
        }
        else
        {
            Rect.pivot = new Vector2(0.5f, 0);
        }
    }
    public void Update()
    {
        Duration -= Time.deltaTime;
        if (Duration <= 0)
        {
            enabled = false;
            CurrentSize = EndSize;
            Rect.sizeDelta = CurrentSize;
            SendMessageUpwards("UpdateRectSizeOver");
        }
        else
        {
            // The factor 1 - LerpScale*Duration grows from 0 toward 1 as time runs out and is
            // applied to the size already moved. Example: with a duration of 1, after 0.25 seconds
            // the factor is 0.25.
            CurrentSize = Vector2.Lerp(CurrentSize, EndSize, 1 - LerpScale * Duration);
            Rect.sizeDelta = CurrentSize;
            SendMessageUpwards("UpdateRectSize");
        }
    }
    public static void ChangeSize(RectTransform rect, Vector2 endSize, float duration)
    {
        // Each call adds another instance of this component to the object.
        var instance = rect.gameObject.AddComponent<ChangeRectSize>();
        instance.ChangeSize(endSize, duration);
    }
    public void SetRectSize(Vector2 size)
    {
        Rect.sizeDelta = size;
        CurrentSize = size;
    }
    public Vector2 GetCurrentSize()
    {
        return CurrentSize;
    }
}
