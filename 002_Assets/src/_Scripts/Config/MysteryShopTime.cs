/*
 * While running, checks each frame whether the shop's shutdown time has passed and then closes the
 * shop once; Init starts the check and Stop halts it.
 */
using UnityEngine;

/// <summary>
/// 神秘商店倒计时：到关闭时间时关闭商店
/// </summary>
public class MysteryShopTime : MonoSingleton<MysteryShopTime>
{
    private bool mRunning;

    private int RestTime
    {
        // Clamped at 0, so a past shutdown time reads 0, not a negative number.
        get { return Mathf.Max(0, ModelMgr.GetInstance().GetModel<MysteryShopData>().ShutdownTime - GameTimeTool.ServerTime()); }
    }

    public void Init()
    {
        mRunning = true;
    }

    public void Stop()
    {
        mRunning = false;
    }

    void Update()
    {
        if (mRunning && RestTime <= 0)
        {
            // Cleared before CloseShop, so the close request is sent once for each Init.
            mRunning = false;
            MysteryShopRequest.CloseShop();
        }
    }
}
