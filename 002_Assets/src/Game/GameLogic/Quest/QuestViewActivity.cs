/*
 * Sets the owning QuestView to the last activity map on enter.
 */
using UnityEngine;

public class QuestViewActivity : QuestViewHelper
{
	public static int last_map_id = 1001;

	public void OnEnter()
	{
		GetComponent<QuestView>().InitWithMapId(last_map_id);
	}

	public void OnExit()
	{
	}
}
