/*
 * On/off switch: a click flips IsOn and raises OnValueChanged at once. It then either snaps the
 * visuals with FixAnim or starts a slide-then-fade that LateUpdate steps each frame. The Off image
 * rests at the left bound and On at the right. During a change the outgoing image slides across,
 * then the incoming one fades in on top, while the optional tips crossfade with the slide
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SwitchTab : MonoBehaviour
{
	public RectTransform MoveRect;
	public bool IsOn = false;
	public UIImage Off;
	public UIImage On;
	public UIImage OnTip;
	public UIImage OffTip;

	[SerializeField]
	private bool _hasAnim = true;
	public bool HasAnim
	{
		get
		{
			return _hasAnim;
		}

		set
		{
			if(_hasAnim != value)
			{
				_hasAnim = value;
				// Turning animation off in the middle of an animation snaps straight to the final
				// state.
				if(!value && _animType != AnimType.None)
				{
					FixAnim();
				}
			}
		}
	}

	private float _moveSpeed = 2f;
	private float _fadeSpeed = 0.02f;

	[System.Serializable]
	public class ValueChanged : UnityEvent<bool> { }
	public ValueChanged OnValueChanged = new ValueChanged();

	private AnimType _animType;
	private float _min;
	private float _max;
	private enum AnimType
	{
		None = 0,
		MoveToOff,
		FadeToOff,
		MoveToOn,
		FadeToOn
	}

	// Use this for initialization
	void Start()
	{
		// The bounds lie half the MoveRect width either side of the centre, for example width 100
		// gives -50 and 50.
		_min = -MoveRect.sizeDelta.x / 2f;
		_max = -_min;
		FixAnim();
		_animType = AnimType.None;
	}

	public void OnSwitchTabClick()
	{
		IsOn = !IsOn;
		OnValueChanged.Invoke(IsOn);
		if (!HasAnim)
		{
			FixAnim();
			return;
		}
		ReadyMove();
	}

	/// <summary>
	/// Puts everything in the final state for IsOn: only the matching image is shown at its bound,
	/// at full alpha, with the tips fully switched.
	/// </summary>
	private void FixAnim()
	{
		_animType = AnimType.None;
		On.gameObject.SetActiveEx(IsOn);
		Off.gameObject.SetActiveEx(!IsOn);
		On.transform.localPosition = new Vector3(_max, 0f);
		Off.transform.localPosition = new Vector3(_min, 0f);
		var c = On.color;
		On.color = new Color(c.r, c.g, c.b, 1f);
		c = Off.color;
		Off.color = new Color(c.r, c.g, c.b, 1f);
		UpdateTips(IsOn ? 1 : 0);
	}

	private void ReadyMove()
	{
		// Starting from idle, the tips fully show the old state, Off starts at _min and On starts
		// at half of _max.
		if(_animType == AnimType.None)
		{
			if(OnTip != null)
			{
				OnTip.gameObject.SetActiveEx(true);
				OnTip.color = new Color(1f, 1f, 1f, IsOn ? 0 : 1);
			}
			if(OffTip != null)
			{
				OffTip.gameObject.SetActiveEx(true);
				OffTip.color = new Color(1f, 1f, 1f, IsOn ? 1 : 0);
			}
			On.transform.localPosition = new Vector3(_max / 2, 0f);
			Off.transform.localPosition = new Vector3(_min, 0f);
		}
		else
		{
			// In the middle of an animation, the image about to slide takes over the position of
			// the one that was sliding. For example, Off moving on sits at 10 when a click turns
			// it off, so On carries on left from 10.
			if (IsOn)
			{
				Off.transform.localPosition = On.transform.localPosition;
				On.transform.localPosition = new Vector3(_max, 0f);
			}
			else
			{
				On.transform.localPosition = Off.transform.localPosition;
				Off.transform.localPosition = new Vector3(_min, 0f);
			}
		}

		if (IsOn)
		{
			_animType = AnimType.MoveToOn;
		}
		else
		{
			_animType = AnimType.MoveToOff;
		}

		// Only the outgoing image is visible while it slides.
		On.gameObject.SetActiveEx(!IsOn);
		Off.gameObject.SetActiveEx(IsOn);
		var c = On.color;
		On.color = new Color(c.r, c.g, c.b, 1f);
		c = Off.color;
		Off.color = new Color(c.r, c.g, c.b, 1f);

	}

	/// <summary>
	/// dt is slide progress from 0 (off) to 1 (on). At either end one tip is shown opaque and the
	/// other hidden; in between, OnTip alpha is dt and OffTip alpha is 1 - dt.
	/// </summary>
	private void UpdateTips(float dt)
	{
		if(dt <= 0)
		{
			if(OnTip != null)
			{
				OnTip.gameObject.SetActiveEx(false);
			}
			if (OffTip != null)
			{
				OffTip.gameObject.SetActiveEx(true);
				OffTip.color = Color.white;
			}
		}
		else if(dt >= 1)
		{
			if (OnTip != null)
			{
				OnTip.gameObject.SetActiveEx(true);
				OnTip.color = Color.white;
			}
			if (OffTip != null)
			{
				OffTip.gameObject.SetActiveEx(false);
			}
		}
		else
		{
			if (OnTip != null)
			{
				OnTip.gameObject.SetActiveEx(true);
				OnTip.color = new Color(1f, 1f, 1f, dt);
			}
			if (OffTip != null)
			{
				OffTip.gameObject.SetActiveEx(true);
				OffTip.color = new Color(1f, 1f, 1f, 1 - dt);
			}
		}
	}

	// Update is called once per frame
	void LateUpdate()
	{
		if (!HasAnim)
			return;
		var pos = Vector3.zero;
		Color c;
		// Unscaled time is unaffected by timeScale. Both speeds scale with the width, so a slide
		// takes about 1/8 s, and the fade raises alpha by width × 0.1 per second, so width 100
		// fades in about 0.1 s.
		var t = Time.unscaledDeltaTime;
		_moveSpeed = (_max - _min) * t * 8;
		_fadeSpeed = (_max - _min) * t * 0.1f;
		switch (_animType)
		{
			case AnimType.MoveToOn:
				pos = Off.transform.localPosition;
				pos.x += _moveSpeed;
				// Reaching the right bound starts the fade: On is shown above its siblings at _max
				// with zero alpha.
				if (pos.x >= _max)
				{
					pos.x = _max;
					_animType = AnimType.FadeToOn;
					On.gameObject.SetActiveEx(true);
					On.transform.SetAsLastSibling();
					On.transform.localPosition = pos;
					c = On.color;
					On.color = new Color(c.r, c.g, c.b, 0f);
				}
				Off.transform.localPosition = new Vector3(pos.x, 0f, 0f);
				UpdateTips((pos.x - _min) / (_max - _min));
				break;
			case AnimType.MoveToOff:
				pos = On.transform.localPosition;
				pos.x -= _moveSpeed;
				if (pos.x <= _min)
				{
					pos.x = _min;
					_animType = AnimType.FadeToOff;
					Off.gameObject.SetActiveEx(true);
					Off.transform.SetAsLastSibling();
					Off.transform.localPosition = pos;
					c = Off.color;
					Off.color = new Color(c.r, c.g, c.b, 0f);
				}
				On.transform.localPosition = new Vector3(pos.x, 0f, 0f);
				UpdateTips((pos.x - _min) / (_max - _min));
				break;
			case AnimType.FadeToOn:
				c = On.color;
				var a = c.a + _fadeSpeed;
				if (a >= 1)
				{
					// At full alpha FixAnim settles the final state and returns to idle.
					FixAnim();
				}
				On.color = new Color(c.r, c.g, c.b, a);
				break;
			case AnimType.FadeToOff:
				c = Off.color;
				var alpha = c.a + _fadeSpeed;
				if (alpha >= 1)
				{
					FixAnim();
				}
				Off.color = new Color(c.r, c.g, c.b, alpha);
				break;
			default:
				break;
		}
	}
}
