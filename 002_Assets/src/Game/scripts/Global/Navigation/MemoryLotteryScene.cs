/*
 * Memory lottery scene: records the switch state, opens the effect view asynchronously, and
 * finishes start-up once it is loaded.
 */
using UnityEngine;

public class MemoryLotteryScene : NavigateController
{
    public override BGNode Bg
    {
        get
        {
            return null;
        }
    }

    protected override bool haveLoading()
    {
        return true;
    }

    protected override void OnStart()
    {
        SwitchState = SceneSwitchState.MemoryLotteryToEffect;
        this.OpenViewAsync<MemoryLotteryEffectView>(false, (ret) =>
        {
            OnStartFinished();
        });
    }
}
