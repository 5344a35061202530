/*
 * On enable, switches the object off and schedules DelayFunc after delayTime divided by play
 * speed, where a non-positive speed counts as 0.01; is_delayed lets the re-enable that follows
 * through once.
 */
using UnityEngine;

public class EffectDelay : EffectBase
{
	private bool is_delayed;
	public float delayTime = 1.0f;

	private void OnEnable()
	{
		if (is_delayed)
		{
			is_delayed = false;
			return;
		}

		CancelInvoke("DelayFunc");
		is_delayed = true;
		gameObject.SetActiveEx(false);
		var playSpeed = GetPlaySpeed();
		playSpeed = playSpeed > 0 ? playSpeed : 0.01f;
		Invoke("DelayFunc", delayTime / playSpeed);
	}

	public void ResetDelayed()
	{
		is_delayed = false;
	}
	
	private void DelayFunc()
	{
		gameObject.SetActiveEx(true);
	}
}
