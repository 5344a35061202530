/*
 * Shows one building's image picked by id and loops an "idle" animation on any Spine child. It
 * also hit-tests screen touches against a touch box centred on TouchRect's starting position.
 * Awake must run first so that box has its offset.
 */
using UnityEngine;
using Spine.Unity;

public class BuildingIcon : MonoBehaviour
{
    [HideInInspector]
    public Vector3 TouchOffset = Vector3.zero;
    public RectTransform TouchRect;
    public RectTransform OutsideRect;
    public Transform Images;
    [HideInInspector]
    public Vector3 TouchRectOffset = Vector3.zero;

    void Awake()
    {
        // Captured once here, so moving TouchRect later does not move the hit box.
        TouchRectOffset = TouchRect.localPosition;
    }

    void Start()
    {
        for (int i = 0, l = Images.childCount; i < l; i++)
        {
            var image = Images.GetChild(i).gameObject;
            var skele = image.GetComponent<SkeletonAnimation>();
            if (skele != null)
            {
                skele.AnimationState.SetAnimation(0, "idle", true);
            }
        }
    }
    void OnBecameVisible()
    {
        TouchRect.SetActiveEx(true);
    }
    void OnBecameInvisible()
    {
        TouchRect.SetActiveEx(false);
    }
    public void SetId(string id)
    {
        for (int i = 0, l = Images.childCount; i < l; i++)
        {
            var image = Images.GetChild(i).gameObject;
            if (image.name == id)
            {
                image.SetActiveEx(true);
            }
            else
            {
                image.SetActiveEx(false);
            }
        }
    }
    public Rect GetBounds()
    {
        // Treats localPosition as the top-left corner. Position (10,50) with size (20,30) gives a
        // Rect at (10,20), 20 wide and 30 tall.
        return new Rect(OutsideRect.localPosition.x, OutsideRect.localPosition.y - OutsideRect.sizeDelta.y, OutsideRect.sizeDelta.x, OutsideRect.sizeDelta.y);
    }

    /// <summary>
    /// 检查触摸是否落在icon内部，若落在正方形内部则返回true，否则返回false
    /// </summary>
    public bool IsTouchIn(Vector2 mousePosition)
    {
        Vector2 point;
        // Returns false when the screen point cannot be projected onto this icon's plane through
        // the tilemap camera.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), mousePosition, TilemapInterface.I.TilemapTouch.Camera, out point))
        {
            return false;
        }
        // Strict bounds, so edge points miss. Width 100 with offset x 0 accepts only x in
        // (-50,50).
        if (point.x - TouchRectOffset.x > -TouchRect.sizeDelta.x / 2)
        {
            if (point.x - TouchRectOffset.x < TouchRect.sizeDelta.x / 2)
            {
                if (point.y - TouchRectOffset.y > -TouchRect.sizeDelta.y / 2)
                {
                    if (point.y - TouchRectOffset.y < TouchRect.sizeDelta.y / 2)
                    {
                        // Stores the local hit point plus TouchRectOffset, flattened to z = 0.
                        TouchOffset = point;
                        TouchOffset += TouchRectOffset;
                        TouchOffset.z = 0;
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
