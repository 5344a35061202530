/*
 * Hides its object on Start and shows it again delayTime seconds later.
 */
using UnityEngine;

public class Delay : MonoBehaviour
{
	public float delayTime = 1.0f;

	void Start ()
	{
		gameObject.SetActiveEx(false);
		Invoke("DelayFunc", delayTime);
	}
	
	private void DelayFunc()
	{
		gameObject.SetActiveEx(true);
	}
}
