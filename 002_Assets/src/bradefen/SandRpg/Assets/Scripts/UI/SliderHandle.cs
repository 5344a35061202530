/*
 * Turns pointer drags into a slider value from 0 to 1. OnDrag clamps the pointer to the horizontal
 * span of the handle rect, moves DragItem there at a fixed height and raises OnSliderDrag with the
 * fraction. UpdateItemPos(float) places the item from code without raising the event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SliderHandle : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public SliderDragEvent OnSliderDrag = new SliderDragEvent();

	public RectTransform HandleRect;
	public UIImage DragItem;
	private float _handleY;

	// Use this for initialization
	void Start ()
    {
		if (DragItem != null)
		{
			// Every later move keeps the item at this starting height; without a DragItem the
			// height stays 0.
			_handleY = DragItem.transform.localPosition.y;
		}
	}

	[System.Serializable]
    public class SliderDragEvent : UnityEvent<float> { }

    public void OnBeginDrag(PointerEventData data)
    {
        
    }

    public void OnDrag(PointerEventData data)
    {
        Vector2 pos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(HandleRect, data.position, data.pressEventCamera, out pos);
		pos.y = _handleY;
		if (pos.x < HandleRect.rect.xMin)
        {
            pos.x = HandleRect.rect.xMin;
        }
		else if(pos.x > HandleRect.rect.xMax)
		{
			pos.x = HandleRect.rect.xMax;
		}
		UpdateItemPos(pos);
		// For example xMin -100, xMax 100 and the pointer at 50 give 150/200 = 0.75.
		OnSliderDrag.Invoke((pos.x - HandleRect.rect.xMin) / (HandleRect.rect.xMax - HandleRect.rect.xMin));
    }

	private void UpdateItemPos(Vector2 pos)
	{
		if (DragItem != null)
		{
			DragItem.transform.localPosition = pos;
		}
	}

    public void UpdateItemPos(float p)
    {
		if(p < 0)
		{
			p = 0;
		}
		if(p > 1)
		{
			p = 1;
		}
		Vector2 pos = new Vector2((HandleRect.rect.xMax - HandleRect.rect.xMin) * p + HandleRect.rect.xMin, _handleY);
		UpdateItemPos(pos);
	}

	public void OnEndDrag(PointerEventData data)
    {
        
    }
}
