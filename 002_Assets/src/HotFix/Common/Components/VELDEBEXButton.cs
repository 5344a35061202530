/*
 * A UI button that adds an optional press-scale tween, a long-press event, pointer down and up
 * events, click sounds, and forwarding of drag events to an enclosing ScrollRect or
 * PageViewController. OnPointerDown starts a countdown that Update runs down. When the countdown
 * expires, onLongTouch fires and isUsed is set, so the later OnPointerClick is swallowed. Any drag
 * likewise cancels the countdown and sets isUsed. The long-press and click paths choose a sound
 * the same way: none under useTableAudio, none once if a TableViewCell has ignoreBtnAudio set,
 * otherwise the clip, otherwise the path.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIEvent = UnityEngine.EventSystems;

public class VELDEBEXButton : UIButton, IDragHandler, IEndDragHandler, IBeginDragHandler
{
    public bool NeedScaleAni;

    /// <summary>
    /// A negative value disables long press, and Start replaces any non-negative value with 0.5
    /// seconds.
    /// </summary>
    public float LongTouchTime = -1;
    public LongTouchEvent onLongTouch = new LongTouchEvent();
    [HideInInspector] public Button.ButtonClickedEvent onPointDown = new Button.ButtonClickedEvent();
    [HideInInspector] public Button.ButtonClickedEvent onPointUp = new Button.ButtonClickedEvent();

    public float AniScale = 0.9f;

    public float AniDuration = 0.15f;

    /// <summary>
    /// Seconds left before the long press fires; a negative value means no countdown is running.
    /// </summary>
    private float LeftTime = -1;
    private ScrollRect _rect;
    private PageViewController _rect2;
    public DragCallback onDrag = new DragCallback();
    public DragCallback onBeginDrag = new DragCallback();
    public DragCallback onEndDrag = new DragCallback();

    /// <summary>
    /// If the button's image is not a UIImage, this reuses a UIImage already on this object or adds
    /// one, stores it as image and returns it.
    /// </summary>
    public UIImage curImage
    {
        get
        {
            if (image is UIImage)
            {
                return image as UIImage;
            }
            else
            {
                var found = GetComponent<UIImage>();
                image = found != null ? found : gameObject.AddComponent<UIImage>();
                return image as UIImage;
            }
        }
    }
    /// <summary>
    /// Set once a long press fires or a drag moves, so the click that ends the gesture is ignored;
    /// each new press clears it.
    /// </summary>
    private bool isUsed = false;

    public AudioClip onClickAudioClip;
    public string onClickAudioClipPath;
    public bool useTableAudio;
    protected override void Start()
    {
        base.Start();
        // The parent scroll containers are looked up only once here, so a later change of parent
        // is not picked up.
        _rect = gameObject.GetComponentInParent<ScrollRect>();
        _rect2 = gameObject.GetComponentInParent<PageViewController>();
        if (LongTouchTime >= 0)
        {
            LongTouchTime = 0.5f;
        }
    }




    public override void OnPointerDown(UIEvent.PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        isUsed = false;
        // Copying LongTouchTime starts the countdown; with the default of -1, Update returns at
        // once and no long press happens.
        LeftTime = LongTouchTime;
        if (NeedScaleAni)
        {
            transform.DOScale(Vector3.one * AniScale, AniDuration);
        }
        if (onPointDown != null)
        {
            onPointDown.Invoke();
        }
    }

    void Update()
    {
        if (LeftTime < 0)
        {
            return;
        }

        // For example, with 0.5 seconds at 60 frames per second, this reaches zero after about 30
        // frames.
        LeftTime -= Time.deltaTime;
        if (LeftTime <= 0)
        {
            isUsed = true;
            // Reset to -1 so the long press fires only once per press.
            LeftTime = -1;
            if (onLongTouch != null)
            {
                onLongTouch.Invoke();
                if(useTableAudio)
                {
                    return;
                }
                else if(onLongTouch.GetPersistentEventCount() > 0)
                {
                    // A sound plays only when onLongTouch has persistent listeners assigned in the
                    // Inspector; listeners added in code do not count. A cell's ignoreBtnAudio
                    // flag suppresses one sound and is then cleared.
                    var cell = this.GetSelfOrParentsComponent<TableViewCell>(5);
                    if (cell && cell.ignoreBtnAudio)
                    {
                        cell.ignoreBtnAudio = false;
                    }
                    else
                    {
                        if (onClickAudioClip != null)
                        {
                            AudioPlayer.PlayUIClick(onClickAudioClip);
                        }
                        else if (!string.IsNullOrEmpty(onClickAudioClipPath))
                        {
                            AudioPlayer.PlayUIClick(onClickAudioClipPath);
                        }
                    }
                }
            }
        }
    }

    public override void OnPointerUp(UIEvent.PointerEventData eventData)
    {
        // The scale returns to 1 on release whether or not the press becomes a click.
        if (NeedScaleAni)
        {
            transform.DOScale(Vector3.one, AniDuration);
        }
        base.OnPointerUp(eventData);
        if (onPointUp != null)
        {
            onPointUp.Invoke();
        }
    }

    public override void OnPointerClick(UIEvent.PointerEventData eventData)
    {
        // Cancels any pending long press, because a click ends the gesture.
        LeftTime = -1;
        // Skips both the base click and its sound when a long press or a drag has already used
        // this gesture.
        if (!isUsed)
        {
            base.OnPointerClick(eventData);
            if (useTableAudio)
            {
                return;
            }
            var cell = this.GetSelfOrParentsComponent<TableViewCell>(5);
            if (cell && cell.ignoreBtnAudio)
            {
                cell.ignoreBtnAudio = false;
                return;
            }
            if (onClickAudioClip != null)
            {
                AudioPlayer.PlayUIClick(onClickAudioClip);
            }
            else if (!string.IsNullOrEmpty(onClickAudioClipPath))
            {
                AudioPlayer.PlayUIClick(onClickAudioClipPath);
            }
        }
    }

    /// <summary>
    /// 未选中时，scale == 1.2；选中时，scale == 1；
    /// </summary>
    public void SetSelect(bool v)
    {
        // Changes apply only when the enabled state flips, so a second call with the same value
        // leaves the scale alone. A disabled component gets no pointer events from the
        // EventSystem.
        if (this.enabled != v)
        {
            this.enabled = v;
            if (v)
            {
                transform.localScale = Vector3.one;
            }
            else
            {
                transform.localScale = new Vector3(1.2f, 1.2f, 1);
            }
        }
    }

    /// <summary>
    /// Graying depends on whether a GrayColor component is present. Disabling adds one if it is
    /// missing, and enabling destroys it, which takes effect at the end of the frame.
    /// </summary>
    public void SetEnabled(bool v)
    {
        if (this.enabled != v)
        {
            this.enabled = v;
            if (v)
            {
                var grayControl = GetComponent<GrayColor>();
                if (grayControl != null)
                {
                    Object.Destroy(grayControl);
                }
            }
            else
            {
                var grayControl = GetComponent<GrayColor>();
                if (grayControl == null)
                {
                    grayControl = gameObject.AddComponent<GrayColor>();

                }
            }
        }
    }

    #region 拖拽事件

    #region OnDrag
    public void OnDrag(UIEvent.PointerEventData eventData)
    {
        // Any drag cancels the long press and marks the gesture used, so releasing the pointer
        // does not click.
        if (onDrag != null)
        {
            LeftTime = -1;
            isUsed = true;
            onDrag.Invoke(eventData);
            // A listener that marks the event used keeps it from reaching the parent scroll
            // containers.
            if (eventData.used)
            {
                return;
            }
        }

        // Forwarding lets a drag that starts on the button still scroll the list or page view
        // behind it.
        if (_rect != null)
        {
            LeftTime = -1;
            isUsed = true;
            _rect.OnDrag(eventData);
        }

        if (_rect2 != null)
        {
            LeftTime = -1;
            isUsed = true;
            _rect2.OnScrollDraging(eventData);
        }
    }
    #endregion

    #region OnEndDrag
    public void OnEndDrag(UIEvent.PointerEventData eventData)
    {
        // Begin and end of a drag are forwarded the same way, but isUsed and the countdown are
        // left alone.
        if (onEndDrag != null)
        {
            onEndDrag.Invoke(eventData);
        }

        if (_rect != null)
        {
            _rect.OnEndDrag(eventData);
        }

        if (_rect2 != null)
        {
            _rect2.OnScrollEnded(eventData);
        }
    }

    #endregion

    #region OnBeginDrag
    public void OnBeginDrag(UIEvent.PointerEventData eventData)
    {
        if (onBeginDrag != null)
        {
            onBeginDrag.Invoke(eventData);
        }

        if (_rect != null)
        {
            _rect.OnBeginDrag(eventData);
        }

        if (_rect2 != null)
        {
            _rect2.OnScrollBegan(eventData);
        }
    }

    #endregion

    #endregion
}
