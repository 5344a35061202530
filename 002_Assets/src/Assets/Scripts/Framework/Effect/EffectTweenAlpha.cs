/*
 * Animates the material's _TintColor by multiplying the starting tint, channel by channel, by four
 * curves scaled by offset, sampled over a delayed and optionally looping lifetime. Awake caches
 * the instanced material and its starting tint. OnEnable resets the timer and applies a first
 * sample at once, and Update then samples every frame using play-speed-scaled time.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class EffectTweenAlpha : EffectBase
{
	public float delayTime = 0;
	public float lifeTime = 1.0f;
	public bool loop = false;
	public float offset = 1.0f;
	public bool isDelayFirstFrame = true;//如果设置成循环，首帧就会直接生效，但是有时候不是想看见立刻生成的这个特效，所以这个字段控制延迟的时候先不生成这个特效
    public AnimationCurve animCurveA;
    public AnimationCurve animCurveR;
    public AnimationCurve animCurveG;
    public AnimationCurve animCurveB;

    protected Material mat = null;
    protected Color startColor;

	protected float runned;
	protected Color runnedOffset;
	protected Color newRunnedOffset;

	private void Awake()
	{
		mat = gameObject.GetComponent<Renderer>().material;
		if (mat == null)
		{
			Destroy(this);
			return;
		}

		startColor = mat.GetColor("_TintColor");
    }

	protected void OnEnable()
	{
		StartTween();
		Update();
	}

	protected void StartTween()
	{
		runned = 0;
		runnedOffset = new Color(0, 0, 0, 0);
		newRunnedOffset = new Color(0, 0, 0, 0);
		mat.SetColor("_TintColor", startColor);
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
			// Example: with delayTime 0.5 and lifeTime 1, runned 1.8 gives 1.8 mod 1.5 = 0.3,
			// minus 0.5 = -0.2, which is still in the delay; runned 2.5 gives 1.0, minus 0.5 =
			// 0.5, so the curves are sampled at 0.5.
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
				// The first frame past the end samples exactly 1.0, so the final curve values are
				// applied once; later frames leave the tint alone.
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
        

        newRunnedOffset.a = offset * animCurveA.Evaluate(sampleTime);
        newRunnedOffset.r = offset * animCurveR.Evaluate(sampleTime);
        newRunnedOffset.g = offset * animCurveG.Evaluate(sampleTime);
        newRunnedOffset.b = offset * animCurveB.Evaluate(sampleTime);
        
        Tween(newRunnedOffset, runnedOffset);
		runnedOffset = newRunnedOffset;
	}

	protected void Tween(Color _newRunnedOffset, Color _oldRunnedOffset)
	{
        mat.SetColor("_TintColor", new Color(startColor.r * _newRunnedOffset.r, startColor.g * _newRunnedOffset.g, startColor.b * _newRunnedOffset.b, startColor.a * _newRunnedOffset.a));
	}
}
