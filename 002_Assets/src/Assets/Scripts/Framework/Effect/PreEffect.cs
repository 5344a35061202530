/*
 * StartEffect sets this object's scale and starts a timer that takes child "min" from its own
 * starting scale to the scale of child "max" over the given time.
 */
using UnityEngine;

public class PreEffect: EffectBase {
	private Transform min_trans;
	private Vector3 min_scale;

	private Vector3 max_scale;
	private float cur_time;
	private float lerp_time;
	private bool is_started;

	private void Awake()
	{
		min_trans = transform.Find("min").transform;
		min_scale = min_trans.localScale;
		max_scale = transform.Find("max").transform.localScale;
	}

	private void Update()
	{
		if (is_started)
		{
			cur_time -= GetDeltaTime();
			if (cur_time <= 0)
			{
				cur_time = 0;
				is_started = false;
			}
			// t falls from 1 to 0: with a time of 2 and 0.5 s left, t is 0.25, three quarters of
			// the way to max.
			min_trans.localScale = Vector3.Lerp(max_scale, min_scale, cur_time/lerp_time);
		}
	}

	public void StartEffect(Vector3 scale, float time)
	{
		transform.localScale = scale;
		cur_time = lerp_time = time;
		// A zero time never starts the timer, so the division above never sees zero.
		if (lerp_time != 0f)
		{
			is_started = true;
		}
	}
}
