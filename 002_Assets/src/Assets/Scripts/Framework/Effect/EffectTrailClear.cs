/*
 * Clears the TrailRenderer on every enable, so a reused object starts without a stale trail.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class EffectTrailClear : MonoBehaviour
{
	private void OnEnable()
	{
		TrailRenderer trail = GetComponent<TrailRenderer>();
		if (trail != null)
		{
			trail.Clear();
		}
	}
}
