/*
 * Shared timing for the transform tweens. Each enable resets the time and runs one Update; every
 * frame after that, Update computes offset times the curve value over a delayed, optionally
 * looping lifetime and passes Tween both the new offset and the previous one. Subclasses apply
 * only the difference, so the total change equals the latest offset.
 */
using UnityEngine;

public abstract class EffectTweenBase : EffectBase
{
	public float delayTime = 0;
	public float lifeTime = 1.0f;
	public bool loop = false;
	public Vector3 offset = Vector3.one;
	public AnimationCurve animCurve;
	public bool isDelayFirstFrame = true;
	//如果设置成循环，首帧就会直接生效，但是有时候不是想看见立刻生成的这个特效

	protected float runned;
	protected Vector3 runnedOffset;

	protected virtual void OnEnable()
	{
		StartTween();
		Update();
	}

	protected virtual void StartTween()
	{
		runned = 0;
		runnedOffset = Vector3.zero;
	}

	protected void Update()
	{
		float oldRunned = runned;
		runned += GetDeltaTime();
		float sampleTime = runned;
		if (loop)
		{
			sampleTime %= (lifeTime + delayTime);
			sampleTime -= delayTime;
			if (sampleTime < 0)
			{
				if(isDelayFirstFrame)
				{
					sampleTime = 0;
				}
				else
				{
					return;
				}
			}
			else
			{
				sampleTime /= lifeTime;
			}
		}
		else
		{
			if (sampleTime > lifeTime + delayTime)
			{
				if (oldRunned < lifeTime + delayTime)
				{
					sampleTime = 1.0f;
				}
				else
				{
					return;
				}
			}
			else
			{
				sampleTime -= delayTime;
				if (sampleTime < 0)
				{
					return;
				}

				sampleTime /= lifeTime;
			}
		}

		Vector3 newOffset = offset * animCurve.Evaluate(sampleTime);
		Tween(newOffset, runnedOffset);
		runnedOffset = newOffset;
	}

	/// <summary>
	/// Empty by default; subclasses call it and then add the difference themselves.
	/// </summary>
	protected virtual void Tween(Vector3 newRunnedOffset, Vector3 oldRunnedOffset)
	{
	}
}
