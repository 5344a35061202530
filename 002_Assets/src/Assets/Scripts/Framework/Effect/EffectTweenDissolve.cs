/*
 * Animates the material's _Dissolve float as its starting value plus offset times a curve, sampled
 * over a delayed, optionally looping lifetime in play-speed-scaled time. Awake reads the starting
 * value from the instanced material. Each enable restores that value and applies the first sample
 * at once, and Update continues every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class EffectTweenDissolve : EffectBase
{
	public float delayTime = 0;
	public float lifeTime = 1.0f;
	public bool loop = false;
	public float offset = 1.0f;
	public bool isDelayFirstFrame = true;//如果设置成循环，首帧就会直接生效，但是有时候不是想看见立刻生成的这个特效，所以这个字段控制延迟的时候先不生成这个特效
	public AnimationCurve animCurve;

	protected Material mat = null;
	protected float startDissolve;

	protected float runned;
	protected float runnedOffset;

	private void Awake()
	{
		mat = gameObject.GetComponent<Renderer>().material;
		if (mat == null)
		{
			Destroy(this);
			return;
		}

		startDissolve = mat.GetFloat("_Dissolve");
	}

	protected void OnEnable()
	{
		StartTween();
		Update();
	}

	protected void StartTween()
	{
		runned = 0;
		runnedOffset = 0;
		mat.SetFloat("_Dissolve", startDissolve);
	}

	protected void Update()
	{
		if (mat == null)
		{
			Destroy(this);
			return;
		}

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
			// Without looping, sampling stops after the frame that crosses delayTime + lifeTime,
			// and that frame forces the curve value at 1.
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
		
		float newOffset = offset * animCurve.Evaluate(sampleTime);
		Tween(newOffset, runnedOffset);
		runnedOffset = newOffset;
	}

	/// <summary>
	/// Sets an absolute value rather than adding to it: for example, start 0.2, offset 1 and a
	/// curve value of 0.5 give 0.7.
	/// </summary>
	protected void Tween(float newRunnedOffset, float oldRunnedOffset)
	{
		mat.SetFloat("_Dissolve", startDissolve + newRunnedOffset);
	}
}
