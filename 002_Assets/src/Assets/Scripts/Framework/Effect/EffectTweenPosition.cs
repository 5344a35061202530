/*
 * Moves localPosition away from startPos by the base tween's offset; the position is reset to
 * startPos in Start and on each enable, before the first sample.
 */
using UnityEngine;

public class EffectTweenPosition : EffectTweenBase
{
	public Vector3 startPos;

	private void Awake()
	{
	}

	void Start ()
	{
		transform.localPosition = startPos;
	}

	protected override void OnEnable()
	{
		transform.localPosition = startPos;
		base.OnEnable();
	}

	protected override void Tween(Vector3 newRunnedOffset, Vector3 oldRunnedOffset)
	{
		base.Tween(newRunnedOffset, oldRunnedOffset);
		transform.localPosition += (newRunnedOffset - oldRunnedOffset);
	}
}
