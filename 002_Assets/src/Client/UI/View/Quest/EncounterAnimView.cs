/*
 * Plays an encounter effect: on Start it shows the "open" child of EncounterPoint, and 1.5 seconds
 * later Loop hides it, shows the "loop" child and closes the view.
 */
using UnityEngine;

public class EncounterAnimView : ViewController
{
    public Transform EncounterPoint;

    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    void Start()
    {
        Debug.Log("EncounterAnimView.Start");
        Open();
    }

    void Loop()
    {
        Debug.Log("EncounterAnimView.Loop");
        LoopEffect(EncounterPoint);
        OnCloseClick();
    }

    public void Open()
    {
        Debug.Log("EncounterAnimView.Open");
        EncounterPoint.Find("open").gameObject.SetActiveEx(true);
        // Invoke finds Loop by its name, so this string must match the method name.
        Invoke("Loop", 1.5f);
    }

    /// <summary>
    /// Static so any point with children named "open" and "loop" can be switched to its looping
    /// state.
    /// </summary>
    public static void LoopEffect(Transform point)
    {
        Debug.Log("EncounterAnimView.LoopEffect");
        point.Find("open").gameObject.SetActiveEx(false);
        point.Find("loop").gameObject.SetActiveEx(true);
    }
}
