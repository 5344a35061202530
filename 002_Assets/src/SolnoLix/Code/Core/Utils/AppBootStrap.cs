/*
 * A persistent singleton with three jobs. It runs actions queued from any thread on the main
 * thread, one per frame. It pumps AVG.Action.UpdateActions every frame. After a payment it polls
 * the server for the order status. AddDelayTickCall and Update share the _delayCalls queue under a
 * lock. PayProcessor starts the CheckOrder coroutine, which asks the server up to PayCheckTimes
 * times, waiting PayCheckInterval seconds after each unpaid answer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 常驻的启动对象: 主线程延迟调用, 全局动作更新, 支付订单确认
/// </summary>
public class AppBootStrap : MonoSingleton<AppBootStrap>
{
    // 调试用: 忽略功能开放条件
    public bool SkipOpeningConditions = false;

    // 支付后查询订单的次数和间隔
    public int PayCheckTimes = 10;
    public float PayCheckInterval = 2f;

    readonly Queue<System.Action> _delayCalls = new Queue<System.Action>();

    /// <summary>
    /// 确保常驻对象已创建
    /// </summary>
    public static AppBootStrap Boot()
    {
        // Returns the MonoSingleton Instance; callers use it to make sure the object exists before
        // queuing work.
        return Instance;
    }

    /// <summary>
    /// 放到主线程执行, 每帧执行一个
    /// </summary>
    public void AddDelayTickCall(System.Action call)
    {
        // The lock lets producers on other threads enqueue while Update dequeues on the main
        // thread.
        lock (_delayCalls)
        {
            _delayCalls.Enqueue(call);
        }
    }

    void Update()
    {
        System.Action call = null;
        // At most one call is taken per frame, so three queued calls run over three frames.
        lock (_delayCalls)
        {
            if (_delayCalls.Count > 0)
            {
                call = _delayCalls.Dequeue();
            }
        }
        // The call runs after the lock is released, so a slow callback does not block threads that
        // are enqueuing.
        if (call != null)
        {
            call();
        }
        AVG.Action.UpdateActions();
    }

    /// <summary>
    /// 支付完成后向服务器确认订单, 到账后刷新奖励
    /// </summary>
    public void PayProcessor(string orderId)
    {
        StartCoroutine(CheckOrder(orderId));
    }

    IEnumerator CheckOrder(string orderId)
    {
        for (int i = 0; i < PayCheckTimes; i++)
        {
            // Both flags are captured by the response callback; the loop below yields a frame at a
            // time until done is set.
            bool done = false;
            bool paid = false;
            MysteryShopRequest.GetOrderStatus(orderId, json =>
            {
                // Rewards are loaded only for status 1; any other status counts as not yet paid.
                paid = json["status"].ToInt() == 1;
                if (paid)
                {
                    RewardModel.LoadResponseData(json);
                }
                done = true;
            });
            while (!done)
            {
                yield return null;
            }
            if (paid)
            {
                // On payment, rewards are shown if needed and polling stops.
                if (RewardModel.NeedShow)
                {
                    ViewSequence.I.AddView<BatchRewardListView>(ViewHideType.None);
                }
                yield break;
            }
            // With the defaults, ten unpaid answers mean ten 2-second waits, about 20 s plus
            // round-trips, after which the coroutine ends without a result.
            yield return Yielders.GetWaitForSeconds(PayCheckInterval);
        }
    }
}
