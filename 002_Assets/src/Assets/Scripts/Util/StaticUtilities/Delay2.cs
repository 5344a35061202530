/*
 * Schedules reactivation after delayTime and then hides the object; this happens only in Start.
 */
using UnityEngine;

public class Delay2 : MonoBehaviour
{
	public float delayTime = 1.0f;

	void Start ()
	{
		Invoke("DelayFunc", delayTime);
		gameObject.SetActiveEx(false);
	}
	
	private void DelayFunc()
	{
		gameObject.SetActiveEx(true);
	}
}
