/*
 * Opens a bubble dialogue either for a guide, once per user, or for a battle talk. On a tap it
 * closes, and for a battle talk it resumes battle progress according to the talk's trigger type.
 * Once started, the instance registers itself in View and with BubbleAVGHandlers.
 */
using UnityEngine;

/// <summary>
/// 气泡对话：战斗中的对话与引导气泡，点击后结束
/// </summary>
public class BubbleAVGView : ViewController
{
    public static BubbleAVGView View;

    private BattleTalkConfig _talk;

    public static bool IsActive()
    {
        return View != null && View.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// 引导气泡，每个引导只出现一次
    /// </summary>
    public static void CheckAndOpen(GuideConfig guide)
    {
        if (guide == null)
        {
            return;
        }
        // The key combines the user and guide ids and is set before the view opens, so the guide
        // shows once per user on this device.
        var key = "BubbleAVG:" + PlayerModel.user_id + ":" + guide.guide_id;
        if (PlayerPrefs.GetInt(key, 0) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        ViewController.Navigation.OpenViewAsync<BubbleAVGView>(false, null);
    }

    /// <summary>
    /// 战斗对话，结束后战斗继续
    /// </summary>
    public static void BattleOpen(BattleTalkConfig talk)
    {
        // The talk is assigned in the open callback, once the view instance exists.
        ViewController.Navigation.OpenViewAsync<BubbleAVGView>(false, (ret) =>
        {
            (ret as BubbleAVGView)._talk = talk;
        });
    }

    void Start()
    {
        View = this;
        BubbleAVGHandlers.Handler.View = this;
    }

    /// <summary>
    /// 引导等待的操作已完成，继续
    /// </summary>
    public void SkipWait()
    {
        OnNextClick();
    }

    void OnDestroy()
    {
        // View is cleared only if this instance still holds it, so a newer view stays registered.
        if (View == this)
        {
            View = null;
        }
    }

    public void OnNextClick()
    {
        var talk = _talk;
        // The talk is taken and cleared before closing, so a second call resumes nothing. A guide
        // bubble has no talk and only closes.
        _talk = null;
        View = null;
        OnClose();
        if (talk == null)
        {
            return;
        }
        // Only Begin and WaveEnd talks resume the battle; other trigger types just close.
        switch ((Talk_TriggerType)talk.type)
        {
            case Talk_TriggerType.Begin:
                BattleECS.ECS.Progress.OnEventTriggerFinished();
                break;
            case Talk_TriggerType.WaveEnd:
                BattleECS.ECS.Progress.OnWaveEnd();
                break;
        }
    }
}
