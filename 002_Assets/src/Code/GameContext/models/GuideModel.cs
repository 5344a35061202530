/*
 * Tracks tutorial progress as one GuideResult per guide type, each holding the last reached guide
 * id and whether it finished. CheckFinished compares a guide id with its type's result.
 * GetEnableGuide walks the types in ascending order to find the guide to resume, and Finished is
 * true when none remains.
 */
using System.Collections.Generic;

// 玩家的新手引导状态
public class GuideModel : UserModel<GuideModel, GuideConfig>
{
    public enum Wait
    {
        WaitNone,       // 不等待
        TouchBuild,     // 等待点击建筑
        Focus,          // 聚焦中，屏蔽点击
    }

    // 每种引导最后触发的条目
    public class GuideResult
    {
        public int GuideId;
        public int GuideType;
        public bool Finished;
    }

    public Dictionary<int, GuideResult> Results = new Dictionary<int, GuideResult>();

    public int StageGuideId;        // 当前进行中的引导条目
    public int GuideType;           // 当前进行中的引导类型
    public Wait WaitType = Wait.WaitNone;
    public string Tips = string.Empty;  // 引导进行中时其他操作的提示

    public bool Finished
    {
        get { return GetEnableGuide() == null; }
    }

    // 引导条目未完成时返回true
    public bool CheckFinished(int guideId)
    {
        GuideConfig config = ConfigModel<GuideConfig>.Get(guideId, true);
        if (config == null)
        {
            return false;
        }
        GuideResult result;
        if (!Results.TryGetValue(config.guide_type, out result))
        {
            return true;
        }
        // For a known type, the stored id stays pending until it is marked finished, a higher id
        // is pending, and a lower one is done. With 105 stored and unfinished, 105 and 106 return
        // true and 104 returns false; an unknown config returns false.
        if (result.GuideId == guideId)
        {
            return !result.Finished;
        }
        return result.GuideId < guideId;
    }

    // 下次登录需要继续的引导
    public GuideConfig GetEnableGuide()
    {
        List<int> types = new List<int>(Results.Keys);
        types.Sort();
        foreach (int type in types)
        {
            GuideResult result = Results[type];
            GuideConfig config = ConfigModel<GuideConfig>.Get(result.GuideId, true);
            if (config == null)
            {
                continue;
            }
            if (!result.Finished)
            {
                // An unfinished guide restarts from the first step of its chain, reached by
                // following pre_id back until it is 0.
                while (config.pre_id != 0)
                {
                    config = ConfigModel<GuideConfig>.Get(config.pre_id);
                }
                return config;
            }
            GuideConfig next = config.NextStage();
            if (next != null)
            {
                return next;
            }
        }
        return null;
    }
}
