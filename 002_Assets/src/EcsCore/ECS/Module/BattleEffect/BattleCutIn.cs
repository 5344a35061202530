/*
 * Keeps exactly one of five cut-in elements active, picked by a one-based index.
 */
using UnityEngine;

public class BattleCutIn : MonoBehaviour
{
	public Camera Camera;

	public GameObject[] Elements;

	// Use this for initialization
	void Start () {
		
	}

	public void ShowElement(int element)
	{
		// Indexes Elements[0] through Elements[4], so the array needs at least five entries; an
		// element outside 1 to 5 hides all of them.
		for (int i = 1;i<= 5;i++)
		{
			if(i == element)
				Elements[i-1].SetActiveEx(true);
			else
				Elements[i-1].SetActiveEx(false);
		}
	}
}
