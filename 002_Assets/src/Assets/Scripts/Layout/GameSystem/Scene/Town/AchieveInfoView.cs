/*
 * Table view cell exposing two text fields, Des and Time, for one entry.
 */
using UnityEngine;

public class AchieveItem : TableViewCell
{
	public VELDEBEXText	Des;
	public VELDEBEXText	Time;

	public void SetAchieveInfo(int id , int time)
	{
		Utils.Log("id");
	}
}
