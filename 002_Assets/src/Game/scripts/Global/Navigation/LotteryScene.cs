/*
 * Lottery effect scene with its own camera, no background node, and a loading phase. Awake fits
 * the camera viewport; OnStart records the main-to-lottery switch state and opens the effect view
 * asynchronously. Start-up finishes only once that view exists.
 */
using UnityEngine;

public class LotteryScene : NavigateController
{
    public Camera Camera;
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

    protected override void Awake()
    {
        base.Awake();
        NavigateController.UpdateViewport(Camera);
    }

    protected override void OnStart()
    {
        NavigateController.SwitchState = SceneSwitchState.MainToLottery;
        this.OpenViewAsync<LotteryEffectView>(false, (ret) =>
        {
            (ret as LotteryEffectView).SetIs10Lottery(LotteryRequest.LotteryTrumps.Count > 1);
            OnStartFinished();
        });
    }
}
