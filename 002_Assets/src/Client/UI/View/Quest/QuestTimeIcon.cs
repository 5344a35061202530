/*
 * Table cell showing a duration as a number plus a unit, with a marker for the selected entry.
 */
using UnityEngine;

public class QuestTimeIcon : TableViewCell
{
    public UIText timeTxt;
    public UIText TimeUnitText;
    public GameObject SelectedTip;

    public void SetTime(int time,bool isSelected)
    {
        SelectedTip.SetActiveEx(isSelected);
        int time1 = 0;
        string unitstr = null;
        // The helper fills both the number and the unit text through ref.
        GameTimeTool.GetIntTimeText(time, ref time1, ref unitstr);
        timeTxt.text = time1.ToString();
        TimeUnitText.text = unitstr;
    }
}
