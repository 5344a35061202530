/*
 * Scrolls the instanced material's main texture offset by a curve-driven amount over a delayed,
 * optionally looping lifetime, timed by play-speed-scaled deltas. Awake records the starting
 * offset. Every enable restores it and samples once, and Update samples each frame after that.
 */
using UnityEngine;

public class EfffectTweenMatOffset : EffectBase
{
	public float delay_time_ = 0;
	public float life_time_ = 1.0f;
	public bool loop_ = false;
	public Vector2 offset_ = Vector2.one;
	public AnimationCurve anim_curve_;
	public bool is_delay_first_frame_ = true;
	protected float runned_;
	protected Vector2 runned_offset_;

	protected Material mat_;
	protected Vector2 start_offset_;

	void Awake ()
	{
		
		mat_ = gameObject.GetComponent<Renderer>().material;
		
		if (mat_ == null)
		{
			Destroy(this);
			return;
		}
		
		start_offset_ = mat_.mainTextureOffset;
	}

	protected virtual void OnEnable ()
	{
		StartTween();
		Update();
	}

	protected virtual void StartTween ()
	{
		runned_ = 0;
		runned_offset_ = Vector2.zero;
		mat_.mainTextureOffset = start_offset_;
	}

	protected void Update ()
	{
		float oldRunned = runned_;
		runned_ += GetDeltaTime();

		float sampleTime = runned_;
		if (loop_)
		{
			sampleTime %= (life_time_ + delay_time_);
			sampleTime -= delay_time_;
			if (sampleTime < 0)
			{
				if(is_delay_first_frame_)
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
				sampleTime /= life_time_;
			}
		}
		else
		{
			if (sampleTime > life_time_ + delay_time_)
			{
				if (oldRunned < life_time_ + delay_time_)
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
				sampleTime -= delay_time_;
				if (sampleTime < 0)
				{
					return;
				}

				sampleTime /= life_time_;
			}
		}

		Vector2 new_offset = offset_ * anim_curve_.Evaluate(sampleTime);
		Tween(new_offset, runned_offset_);
		runned_offset_ = new_offset;
	}

	/// <summary>
	/// Adds only the change since the last sample to the offset the material holds now, so offsets
	/// set elsewhere in between are kept; for example, old (0.2,0) and new (0.5,0) move it by
	/// (0.3,0).
	/// </summary>
	protected virtual void Tween (Vector2 new_runned_offset, Vector2 old_runned_offset)
	{
		Vector2 current_offset = mat_.mainTextureOffset;
		mat_.mainTextureOffset = current_offset + new_runned_offset - old_runned_offset;
	}
}
