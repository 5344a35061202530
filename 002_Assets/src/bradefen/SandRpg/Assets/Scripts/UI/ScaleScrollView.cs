/*
 * Extends a scroll view so that dragging with two or more touches pinch-scales the content instead
 * of scrolling it, while single touches scroll as usual. Drag start records finger spacing,
 * content scale and content offset; each drag update turns the change in spacing into a scale
 * clamped between MinScale and MaxScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("UI/ScaleScrollView")]
public class ScaleScrollView : ScrollRect
{
    [SerializeField]
    public float DistanceToScale = 0.0025f;

    [SerializeField]
    public Vector3 MinScale = new Vector3(0.3f, 0.3f, 1f);

    [SerializeField]
    public Vector3 MaxScale = Vector3.one;

    private Vector3 startScale = Vector3.one;
    private float touchDistance;
    private Vector3 offsetGlobal;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            offsetGlobal = transform.position - content.position;
            touchDistance = (Input.touches[0].position - Input.touches[1].position).magnitude;
            startScale = content.localScale;
        }
        else
        {
            touchDistance = -1f;
            base.OnBeginDrag(eventData);
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            var length = (Input.touches[0].position - Input.touches[1].position).magnitude;
            // E.g. fingers closing by 200 pixels from scale 1 gives 1 - 200 * 0.0025 = 0.5.
            var scale = (length - touchDistance) * DistanceToScale + startScale.x;
            if(scale > MaxScale.x)
            {
                content.localScale = MaxScale;
            }
            else if(scale < MinScale.x)
            {
                content.localScale = MinScale;
            }
            else
			{
               content.localScale = new Vector3(scale, scale, startScale.z);
				// Scaling the recorded offset by the zoom ratio keeps the same content point under
				// the view's position while zooming.
				var diff = offsetGlobal * (scale / startScale.x);
                content.position = transform.position - diff;
			}		
        }
        else if (Input.touchCount == 1 && touchDistance >= 0f)
        {
            // A pinch that drops to one finger restarts as a normal scroll drag, which also resets
            // touchDistance to -1.
            OnBeginDrag(eventData);
        }
        else
        {
            base.OnDrag(eventData);
        }
    }
}
