/*
 * Lose dialog whose cancel and confirm buttons both report back through the same battle-lose
 * handler.
 */
using static BattleECS;
using UnityEngine;
using UnityEngine.UI;

public class BattleLoseView : ViewController
{
    // Use this for initialization
    void Start()
    {
    }

    public void OnCancelClick()
    {
        ECS.Progress.OnBattleLoseClick();
    }

    public void OnClickConfirm()
    {
        ECS.Progress.OnBattleLoseClick();
    }
    
    public void __Quest_Map()
    {
    }

}
