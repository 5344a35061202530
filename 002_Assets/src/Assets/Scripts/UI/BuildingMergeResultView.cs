/*
 * Dialog that closes itself through OnCloseClick once about two seconds of frame time have passed
 * since it began updating.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingMergeResultView : ViewController
{
    float duration = 2.0f;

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

    private void Update()
    {
        //临时需求 播放动画后自动关闭
        duration -= Time.deltaTime;
        if (duration < 0)
        {
            OnCloseClick();
        }
    }
}
