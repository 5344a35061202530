/*
 * Base for data-bound UI parts: UpdateValues calls the subclass's OnValueChanged only after Start,
 * and Start applies any values that were set earlier.
 */
using UnityEngine;

public class DataBind : MonoBehaviour
{
	[HideInInspector]
	public bool initialized = false;

	// Use this for initialization
	protected virtual void Start()
	{
		initialized = true;
		UpdateValues();
	}

	public void UpdateValues()
	{
		if (initialized)
		{
			OnValueChanged();
		}
	}

	protected virtual void OnValueChanged()
	{

	}
}
