/*
 * Adds the tween offset to the local Euler angles, starting from the angles captured in Awake,
 * which are restored on each enable.
 */
using UnityEngine;

public class EffectTweenRotation : EffectTweenBase
{
	protected Vector3 startEuler;


	private void Awake()
	{
		startEuler = transform.localEulerAngles;
	}
	
	protected override void OnEnable()
	{
		transform.localEulerAngles = startEuler;
		base.OnEnable();
	}

	protected override void Tween(Vector3 newRunnedOffset, Vector3 oldRunnedOffset)
	{
		base.Tween(newRunnedOffset, oldRunnedOffset);
		transform.localEulerAngles += (newRunnedOffset - oldRunnedOffset);
	}
}
