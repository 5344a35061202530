/*
 * Table cell that shows a team number and changes its selection marker only when the selected
 * state really changes.
 */
using UnityEngine;

public class TeamNumberIcon : TableViewCell
{

    public UIText Number;

    public GameObject SelectedGo;

    private bool _isSelected;


    public void SetSelect(bool isSelected)
    {
        if (_isSelected == isSelected)return;
        _isSelected = isSelected;
        SelectedGo.SetActiveEx(isSelected);
    }
}
