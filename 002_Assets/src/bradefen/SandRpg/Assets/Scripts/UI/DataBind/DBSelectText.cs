/*
 * Formats the stored values with the format chosen by _index into this object's Text; SetValues
 * replaces both and calls UpdateValues, and an out-of-range index leaves the text unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

// 从多个格式中选择一个显示
public class DBSelectText : DataBind
{
	[TextArea]
	public string[] formats;

	private int _index;

	private List<object> _values = new List<object>();

	public void SetValues(int index, params object[] v)
	{
		_index = index;
		_values.Clear();
		for (var i = 0; i < v.Length; i++)
		{
			_values.Add(v[i]);
		}
		UpdateValues();
	}

	protected override void OnValueChanged()
	{
		if (formats != null && _index >= 0 && _index < formats.Length)
		{
			GetComponent<UnityEngine.UI.Text>().text = string.Format(formats[_index], _values.ToArray());
		}
	}
}
