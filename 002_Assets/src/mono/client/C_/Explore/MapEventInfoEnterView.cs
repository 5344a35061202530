/*
 * Event info dialog variant that hides the first-pass tip and offers a single run or a repeat run.
 */
using UnityEngine;

public class MapEventInfoEnterView : MapEventInfoView
{
    protected override void Start()
    {
        base.Start();
        FirstPassTip.SetActiveEx(false);
    }

    public void OnOnceClick()
    {
        // -1 marks a single run before team selection opens.
        BattleHelper.RepeatBattle = -1;
        Navigation.OpenViewAsync<TeamChooseView>(true, null);
    }

    public void OnRepeatClick()
    {
        // The event's energy cost is handed to the repeat dialog once it has loaded.
        Navigation.OpenViewAsync<RepeatAskView>(ViewHideType.None, (ret) =>
        {
            (ret as RepeatAskView).SetModel(_config.Cost.Unit.num);
        });
    }
}
