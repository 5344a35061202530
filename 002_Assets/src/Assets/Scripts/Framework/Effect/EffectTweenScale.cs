/*
 * Grows localScale from the scale captured in Awake by the tween offset; that scale is restored on
 * each enable so repeated plays don't build on each other.
 */
using UnityEngine;

public class EffectTweenScale : EffectTweenBase
{
	protected Vector3 startScale;

	private void Awake()
	{
		startScale = transform.localScale;
	}
	
	protected override void OnEnable()
	{
		transform.localScale = startScale;//缩放为0可能会出现特效无法生成的问题
		base.OnEnable();
	}
	
	protected override void Tween(Vector3 newRunnedOffset, Vector3 oldRunnedOffset)
	{
		base.Tween(newRunnedOffset, oldRunnedOffset);
		transform.localScale += (newRunnedOffset - oldRunnedOffset);
    }
}
