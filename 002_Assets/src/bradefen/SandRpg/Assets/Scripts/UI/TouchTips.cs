/*
 * Shows TipRectTransfrom while the pointer is held on this element, after a delay of ShowTime
 * seconds, and hides it again after release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class TouchTipsEvent : UnityEvent<bool> { }

public class TouchTips : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform TipRectTransfrom;

    public float ShowTime = 0.1f;

    private bool _touched;
    private float _time;

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        // With a ShowTime of zero the tip follows the press state directly each frame.
        if (ShowTime == 0)
        {
            TipRectTransfrom.gameObject.SetActiveEx(_touched);
            return;
        }
        // For example with ShowTime 0.1, a press shorter than 0.1 s never shows the tip, because
        // _touched is already false when the countdown ends.
        if (_time > 0)
        {
            _time -= Time.deltaTime;
        }
        else
        {
            TipRectTransfrom.gameObject.SetActiveEx(_touched);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _time = ShowTime;
        _touched = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _touched = false;
    }
}
