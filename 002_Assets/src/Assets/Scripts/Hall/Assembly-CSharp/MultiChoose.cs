/*
 * One entry in a choice list: shows a label, remembers its index, passes clicks to its
 * MultiChooser with that index, and toggles a selection marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiChoose : MonoBehaviour {

    public UIImage Head;
    public UIImage Selected;
    public UIText HeadText;

    public MultiChooser Header;


    private int Index;

    public void SetInfo(string str, int index)
    {
        HeadText.text = str;
        Index = index;
    }

    public void OnClick()
    {
        Header.OnClick(Index);
    }

    public void SetSelect(bool isSelected)
    {
        Selected.enabled = isSelected;
    }
}
