/*
 * Static fields carry the script list over the scene change: SwitchToAVG queues the paths and
 * loads AVGScene, and this view's Awake links Stage and Dialog into UI, clears history and
 * handlers and starts playback. Update checks the parser every frame and calls Next once the
 * current script has fully stopped.
 */
using System.Collections.Generic;
using AVG;

/// <summary>
/// AVG剧情界面：SwitchToAVG 记下要播放的剧本，切到 AVGScene 后由本界面的舞台(Stage)与对话框(Dialog)
/// 依次播放，播完一个接下一个，全部播完回主场景(由 NavigateController.SwitchState 决定打开的界面)
/// </summary>
public class YLAVGView : ViewController
{
    private const string ScenarioPath = "Scenario/";

    public Stage Stage;
    public Dialog Dialog;
    public BacklogView Backlog;

    /// <summary>
    /// 第一个要播放的剧本路径
    /// </summary>
    public static string FirstStorage;

    private static Queue<string> mStorages = new Queue<string>();

    /// <summary>
    /// 正在播放的剧本路径
    /// </summary>
    public string CurrentStorage { get; private set; }

    public override ViewQueue MyViewQueue { get { return ViewQueue.MasterView; } }

    public static bool SwitchToAVG(string storage)
    {
        return SwitchToAVG(new[] { storage });
    }

    public static bool SwitchToAVG(string[] storages)
    {
        mStorages.Clear();
        foreach (var storage in storages)
        {
            if (!string.IsNullOrEmpty(storage))
            {
                // Null or empty names are dropped and the rest get the Scenario/ prefix; with none
                // left no scene switch happens and false comes back.
                mStorages.Enqueue(ScenarioPath + storage);
            }
        }
        if (mStorages.Count == 0)
        {
            return false;
        }
        // Peek leaves the head in the queue, so Next still dequeues and plays it.
        FirstStorage = mStorages.Peek();
        NavigateController.SwitchScene<AVGScene>(true);
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        UI.Stage = Stage;
        UI.Dialog = Dialog;
        Dialog.DefaultShow = true;
        Dialog.ClearText();
        Backlog.gameObject.SetActiveEx(false);
        History.Clear();
        Handlers.Reset();
        Next();
    }

    void Update()
    {
        // 剧本执行到底(或 [s] 停止)：播下一个
        if (CurrentStorage != null && Config.Parser.WaitType == WaitStopType.AllStop)
        {
            Next();
        }
    }

    /// <summary>
    /// 播放下一个剧本，没有了就结束剧情回主场景
    /// </summary>
    public void Next()
    {
        while (mStorages.Count > 0)
        {
            CurrentStorage = mStorages.Dequeue();
            // WaitType is reset first so Update does not see the previous script's AllStop and
            // skip the new one at once.
            Config.Parser.WaitType = WaitStopType.None;
            Config.Parser.IsSkip = false;
            // Only a WaitJump result makes Next return and wait; any other result falls through to
            // the next queued script in the same call.
            if (Config.Parser.StepIn(CurrentStorage, string.Empty) == (int)WaitStopType.WaitJump)
            {
                return;
            }
        }
        CurrentStorage = null;
        Stage.FreeImage();
        // StoryOver is reported only when StoryRequest has a current story.
        if (StoryRequest.CurrentAVG != null)
        {
            StoryRequest.StoryOver();
        }
        NavigateController.SwitchScene<MainScene>(true);
    }
}
