/*
 * Sets the material's _TintColor from up to four colour curves. Each curve lerps between its start
 * and end colour, and its chosen channels are multiplied into a single tint. Timing works as in
 * the other tweens: scaled time, an optional delay, optional looping, and one clamp-to-end frame
 * when not looping. Awake and each enable apply time 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// colors特效生命周期内变化
/// </summary>
public class EffectTweenColor : EffectBase
{
    [Serializable]
    public class AnimColorCurve
    {
        public Color startColor;
        public Color endColor;
        public AnimationCurve animCurve;
        /// <summary>
        /// Channel flags in r, g, b, a order; an unticked channel contributes 1 and so leaves the
        /// product unchanged.
        /// </summary>
        public bool[] option = new bool[4];
        public bool is_show = true;
    }

    [SerializeField, HideInInspector]
    public List<AnimColorCurve> colorCurveList;
    
    public float delayTime = 0;
	public float lifeTime = 1.0f;
	public bool loop = false;
	public float scale = 1.0f;
	public bool isDelayFirstFrame = true;

	protected Material mat = null;
	protected float runned;
	
	private void Awake()
	{
		mat = gameObject.GetComponent<Renderer>().material;
		if (mat == null)
		{
			Destroy(this);
			return;
		}
		
        SetColor(0);
    }

	protected void OnEnable()
	{
		runned = 0;
        SetColor(0);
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

		SetColor(sampleTime);
	}

	/// <summary>
	/// Starts from white and multiplies each curve's scaled colour into it; for example, two curves
	/// giving red 0.5 and 0.8 at scale 1 produce red 0.4. A null list leaves the tint unset, and an
	/// empty list gives white.
	/// </summary>
	public void SetColor(float time)
    {
        if (colorCurveList == null) return;

        Color result = Color.white;
        foreach (var cc in colorCurveList)
        {
            var sc = Color.Lerp(cc.startColor, cc.endColor, cc.animCurve.Evaluate(time)) * scale;

            // Masking runs after scaling, so a disabled channel stays at 1 whatever scale is.
            for (int i = 0; i < 4; i++)
            {
                if (!cc.option[i])
                {
                    sc[i] = 1;
                }
            }
            result *= sc;
        }

        mat.SetColor("_TintColor", result);
    }

	public void AddCurve()
    {
        if (colorCurveList == null)
        {
            colorCurveList = new List<AnimColorCurve>();
        }
        // Caps the list at four curves; a new curve runs linearly from 0 to 1 between white and
        // white.
        if (colorCurveList.Count >= 4)
        {
            Utils.LogError("EffectTweenColor: Max Length 4");
            return;
        }

        AnimColorCurve cc= new AnimColorCurve();
        cc.animCurve = AnimationCurve.Linear(0, 0, 1, 1);
        cc.startColor = Color.white;
        cc.endColor = Color.white;
        colorCurveList.Add(cc);
    }
}
