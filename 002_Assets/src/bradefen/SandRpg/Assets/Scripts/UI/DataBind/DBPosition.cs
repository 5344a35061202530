/*
 * Sets its object's local position axis by axis to a true or false preset chosen by boolean
 * inputs, and applies it through the DataBind update path once Start has run.
 */
using UnityEngine;

public class DBPosition : DataBind
{
	private Vector3 _targetPos = Vector3.zero;

	public bool x_enabled;
	public bool y_enabled;
	public bool z_enabled;

	public Vector3 truePosition;
	public Vector3 falsePosition;

	public void SetValue(bool x = false, bool y = false, bool z = false)
	{
		// Axes that are not enabled keep the current local position.
		_targetPos = transform.localPosition;
		if (x_enabled)
		{
			_targetPos.x = x ? truePosition.x : falsePosition.x;
		}
		if (y_enabled)
		{
			_targetPos.y = y ? truePosition.y : falsePosition.y;
		}
		if (z_enabled)
		{
			_targetPos.z = z ? truePosition.z : falsePosition.z;
		}
		UpdateValues();
	}

	protected override void OnValueChanged()
	{
		transform.localPosition = _targetPos;
	}
}
