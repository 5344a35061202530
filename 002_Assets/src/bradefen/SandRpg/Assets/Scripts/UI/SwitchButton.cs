/*
 * Two-state toggle built from two buttons, with only one shown at a time. Clicking Normal shows
 * Selected and raises OnClick(true); clicking Selected does the reverse and raises false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SwitchButton : MonoBehaviour
{
	public Button Normal;
	public Button Selected;

	public SwitchEvent OnClick = new SwitchEvent() ;

	[System.Serializable]
	public class SwitchEvent : UnityEvent<bool> { }

	public void OnNormalClick()
	{
		Selected.gameObject.SetActiveEx(true);
		Normal.gameObject.SetActiveEx(false);
		OnClick.Invoke(true);
	}

	public void OnSelectedClick()
	{
		Selected.gameObject.SetActiveEx(false);
		Normal.gameObject.SetActiveEx(true);
		OnClick.Invoke(false);
	}

	public void SetEnabled(bool v)
	{
		// Changing enabled runs OnEnable or OnDisable, which turn both Button components on or
		// off; the gray or white tint shows the state.
		enabled = v;
		if (!v)
		{
			Normal.image.color = Color.gray;
			Selected.image.color = Color.gray;
		}
		else
		{
			Normal.image.color = Color.white;
			Selected.image.color = Color.white;
		}
	}

	public void OnEnable()
	{
		Selected.enabled = true;
		Normal.enabled = true;
	}

	public void OnDisable()
	{
		Selected.enabled = false;
		Normal.enabled = false;
	}

}
