/*
 * Fills a UI Text from a format string and the latest values, and rewrites it whenever the values
 * change after Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DBText : DataBind
{
	[TextArea]
	public string format;

	private List<object> _values = new List<object>();

	
	public void SetValues(params object[] v)
	{
		_values.Clear();
		for(var i =0;i<v.Length;i++)
		{
			_values.Add(v[i]);
		}
		UpdateValues();
	}

	protected override void OnValueChanged()
	{
		// An empty SetValues call leaves the text as it was; for example "{0}/{1}" with 3 and 10
		// gives "3/10".
		if (_values.Count > 0)
		{
			GetComponent<UnityEngine.UI.Text>().text = string.Format(format, _values.ToArray());
		}
	}
}
