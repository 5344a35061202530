/*
 * Scales Time.deltaTime by a per-instance play speed, which Start resets to 1; the derived effects
 * time themselves through GetDeltaTime.
 */
using UnityEngine;

public class EffectBase : MonoBehaviour {

	private float play_speed_ = 1.0f;		//缩放播放时间

	void Start () {
		play_speed_ = 1.0f;
	}

	public float GetDeltaTime()
	{
		return Time.deltaTime * play_speed_;
	}

	public void SetPlaySpeed(float p_speed)
	{
		play_speed_ = p_speed;
	}

	public float GetPlaySpeed()
	{
		return play_speed_;
	}
}
