using System.Collections.Generic;

/// <summary>
/// AVG剧情界面：SwitchToAVG 记下要播放的剧本，切到 AVGScene 后由本界面依次播放，播完回主场景
/// </summary>
public class YLAVGView : ViewController
{
    private const string ScenarioPath = "Scenario/";

    /// <summary>
    /// 第一个要播放的剧本路径
    /// </summary>
    public static string FirstStorage;

    private static Queue<string> mStorages = new Queue<string>();

    /// <summary>
    /// 正在播放的剧本路径
    /// </summary>
    public string CurrentStorage { get; private set; }

    /// <summary>
    /// 正在播放的剧本内容
    /// </summary>
    public string CurrentScript { get; private set; }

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
                mStorages.Enqueue(ScenarioPath + storage);
            }
        }
        if (mStorages.Count == 0)
        {
            return false;
        }
        FirstStorage = mStorages.Peek();
        NavigateController.SwitchScene<AVGScene>(true);
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Next();
    }

    /// <summary>
    /// 播放下一个剧本，没有了就回主场景
    /// </summary>
    public void Next()
    {
        if (mStorages.Count == 0)
        {
            CurrentStorage = null;
            CurrentScript = null;
            NavigateController.SwitchScene<MainScene>(true);
            return;
        }
        CurrentStorage = mStorages.Dequeue();
        CurrentScript = Loader.GetText(CurrentStorage, true);
    }
}
