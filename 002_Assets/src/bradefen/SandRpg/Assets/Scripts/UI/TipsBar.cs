/*
 * Slides a tip bar out by MoveOffset, holds it for WaitTime, slides it back and hides it, queuing
 * each Show call's steps on one shared DOTween sequence.
 */
using UnityEngine;
using DG.Tweening;

public class TipsBar : MonoBehaviour
{

	[SerializeField]
	private UIText _text;
	public string Text
	{
		get
		{
			return _text.text;
		}

		set
		{
			_text.text = value;
		}
	}

	public Vector3 MoveOffset = new Vector3(-200f, 0f, 0f);
	public float MoveTime = 0.5f;
	public float WaitTime = 1f;

	private Sequence _seq;

	// Use this for initialization
	void Awake()
	{
		_seq = DOTween.Sequence();
	}

	public void Show(string t)
	{
		// The near-instant move delays setting the text and activating until this call's turn in
		// the sequence.
		var startSeq = transform.DOLocalMove(transform.localPosition, 0.01f).OnComplete(()=>
		{
			Text = t;
			gameObject.SetActiveEx(true);
		});
		var cMove = transform.DOLocalMove(transform.localPosition + MoveOffset, MoveTime);
		var wMove = transform.DOLocalMove(transform.localPosition + MoveOffset, WaitTime);
		var eMove = transform.DOLocalMove(transform.localPosition, MoveTime).OnComplete(()=>
		{
			gameObject.SetActiveEx(false);
		});

		// A missing, inactive or completed sequence is replaced; otherwise the steps are appended
		// to the existing one.
		if (_seq == null || !_seq.IsActive() || _seq.IsComplete())
		{
			_seq = DOTween.Sequence();
		}
		_seq.Append(startSeq);
		_seq.Append(cMove);
		_seq.Append(wMove);
		_seq.Append(eMove);
	}

}
