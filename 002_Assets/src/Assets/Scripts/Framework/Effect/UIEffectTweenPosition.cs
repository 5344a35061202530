/*
 * UI version of the position tween: moves the RectTransform's anchoredPosition3D from startPos by
 * the tween offset, resetting it in Start and on each enable. Awake caches the RectTransform
 * before either reset uses it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIEffectTweenPosition : EffectTweenBase
{
	public Vector3 startPos;
	private RectTransform trans;

	private void Awake()
	{
		trans = GetComponent<RectTransform>();
	}

	void Start ()
	{
		trans.anchoredPosition3D = startPos;
	}

	protected override void OnEnable()
	{
		trans.anchoredPosition3D = startPos;
		base.OnEnable();
	}

	protected override void Tween(Vector3 newRunnedOffset, Vector3 oldRunnedOffset)
	{
		base.Tween(newRunnedOffset, oldRunnedOffset);
		trans.anchoredPosition3D += (newRunnedOffset - oldRunnedOffset);
	}
}
