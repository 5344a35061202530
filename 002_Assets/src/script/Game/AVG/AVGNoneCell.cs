/*
 * Shows one child object chosen by the Duration value and places it next to a target rect. Init
 * hides every child, turns on the child whose name matches the enum value, and binds Frame and
 * Text inside that child. UpdatePosition reads the stored _duration, so Init must run before it.
 * SetText passes the text to the bound component and does none of the base class's height
 * resizing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AVGNoneCell : AVGTalkCell
{
    public RectTransform Frame;
    public VELDEBEXText Text;

    Duration _duration;

    // Use this for initialization
    void Start () {
		
	}

    /// <summary>
    /// The role argument is not used. transform.Find looks for a child with exactly the enum's
    /// name, for example "LeftFlip"; if there is none, t is null and the next line throws.
    /// </summary>
    public override void Init(RoleModel role, Duration duration)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActiveEx(false);
        }

        _duration = duration;
        Transform t = transform.Find(duration.ToString());
        t.gameObject.SetActiveEx(true);
        // Frame is the chosen child's first child, and Text is Frame's first child. Both replace
        // whatever values were set in the inspector.
        Frame = t.GetChild(0).GetComponent<RectTransform>();
        Text = Frame.GetChild(0).GetComponent<VELDEBEXText>();
    }

    public void UpdatePosition(RectTransform trans)
    {
        // Each Flip value is placed the same way as its plain value. Left and Right move x by half
        // of trans's width; Top and Bottom move y by half its height. z always becomes 0.
        switch (_duration)
        {
            case Duration.None:
                transform.localPosition = Vector3.zero;
                break;
            case Duration.Left:
                transform.localPosition = new Vector3(trans.localPosition.x - trans.sizeDelta.x / 2, trans.localPosition.y);
                break;
            case Duration.LeftFlip:
                transform.localPosition = new Vector3(trans.localPosition.x - trans.sizeDelta.x / 2, trans.localPosition.y);
                break;
            case Duration.Right:
                transform.localPosition = new Vector3(trans.localPosition.x + trans.sizeDelta.x / 2, trans.localPosition.y);
                break;
            case Duration.RightFlip:
                transform.localPosition = new Vector3(trans.localPosition.x + trans.sizeDelta.x / 2, trans.localPosition.y);
                break;
            case Duration.Top:
                transform.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y + trans.sizeDelta.y / 2);
                break;
            case Duration.TopFlip:
                transform.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y + trans.sizeDelta.y / 2);
                break;
            case Duration.Bottom:
                transform.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y - trans.sizeDelta.y / 2);
                break;
            case Duration.BottomFlip:
                transform.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y - trans.sizeDelta.y / 2);
                break;
        }

        // After that, every case except None is shifted by half the size on both axes. Example:
        // trans at (100, 50) with size (200, 80) and Left gives (0, 50), then (100, 90).
        if (_duration != Duration.None)
        {
            transform.localPosition += new Vector3(trans.sizeDelta.x / 2, trans.sizeDelta.y / 2);
        }
    }

    public override void SetText(string text)
    {
        Text.SetText(text);
    }
}
