/*
 * Keeps one integer per RedDotMold key, plus one multicast observer per key that is called with
 * (key, old, new). Counts come from heartbeat JSON, mail counts and story counts, and a key that
 * was never set reads as 0. Mail is the sum of the two mail counts, and Story is the sum of
 * TownStory and TownMainStory. The class also fills tab dot states and records which held items
 * are building blueprints.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 红点数据：每种红点一个数值，数值变化时通知监听者
/// </summary>
public class RedDotDataModel : BaseDataModel
{
    /// <summary>
    /// Because a missing key reads as 0, setting a key to 0 for the first time sends no
    /// notification.
    /// </summary>
    private Dictionary<RedDotMold, int> mValues = new Dictionary<RedDotMold, int>();
    private Dictionary<RedDotMold, Action<RedDotMold, int, int>> mObservers = new Dictionary<RedDotMold, Action<RedDotMold, int, int>>();

    //邮件：普通和限时的数量
    public int MailInfinite { get; private set; }
    public int MailExpire { get; private set; }

    //新获得的建筑图纸
    public HashSet<int> NewBuildBluePrints = new HashSet<int>();

    #region 监听
    public void RegisterObserver(RedDotMold key, Action<RedDotMold, int, int> observer)
    {
        Action<RedDotMold, int, int> observers;
        mObservers.TryGetValue(key, out observers);
        // Adding to a missing (null) entry gives just the new observer. The observer is then
        // called at once with old equal to new, so it can draw the current count.
        mObservers[key] = observers + observer;
        int value = GetBindablePropertyValue(key);
        observer(key, value, value);
    }

    public void RemoveObserver(RedDotMold key, Action<RedDotMold, int, int> observer)
    {
        Action<RedDotMold, int, int> observers;
        if (mObservers.TryGetValue(key, out observers))
        {
            // Removing the last observer leaves a null entry, and Notify skips null entries.
            mObservers[key] = observers - observer;
        }
    }

    public int GetBindablePropertyValue(RedDotMold key)
    {
        int value;
        mValues.TryGetValue(key, out value);
        return value;
    }

    public void SetBindablePropertyValue(RedDotMold key, int value)
    {
        int old = GetBindablePropertyValue(key);
        mValues[key] = value;
        if (old != value)
        {
            Notify(key, old, value);
        }
    }

    /// <summary>
    /// 不管数值是否变化，通知一次
    /// </summary>
    public void BindablePropertyTrigger(RedDotMold key)
    {
        int value = GetBindablePropertyValue(key);
        Notify(key, value, value);
    }

    /// <summary>
    /// 主界面刷新时，所有红点通知一次
    /// </summary>
    public void TriggerHomeRedDot()
    {
        // The loop runs over a copy of the keys, so an observer that sets values during
        // notification cannot break the enumeration. Keys that have observers but were never set
        // are not triggered.
        foreach (RedDotMold key in new List<RedDotMold>(mValues.Keys))
        {
            BindablePropertyTrigger(key);
        }
    }

    private void Notify(RedDotMold key, int oldValue, int newValue)
    {
        Action<RedDotMold, int, int> observers;
        if (mObservers.TryGetValue(key, out observers) && observers != null)
        {
            observers(key, oldValue, newValue);
        }
    }
    #endregion

    /// <summary>
    /// 心跳返回的红点：[{"type":红点类型,"num":数量}]
    /// </summary>
    public void Update(JsonData user_dot)
    {
        foreach (JsonData item in user_dot.ToArray())
        {
            // Each entry's type is cast to RedDotMold, and its num replaces that key's count.
            // Observers are told only if the count changed.
            SetBindablePropertyValue((RedDotMold)item["type"].ToInt(), item["num"].ToInt());
        }
    }

    #region 邮件
    public void SetMailInfinite(int num)
    {
        MailInfinite = num;
        // Example: infinite 2 and expire 3 set Mail to 5. Each setter recomputes the total from
        // both stored counts.
        SetBindablePropertyValue(RedDotMold.Mail, MailInfinite + MailExpire);
    }

    public void SetMailExpire(int num)
    {
        MailExpire = num;
        SetBindablePropertyValue(RedDotMold.Mail, MailInfinite + MailExpire);
    }

    /// <summary>
    /// 邮件页签：普通、限时、记录
    /// </summary>
    public void SetMailTabRedDot(TabHeader tabHeader)
    {
        tabHeader.RefreshHead(new bool[] { MailInfinite > 0, MailExpire > 0, false });
    }
    #endregion

    public void TriggerMessage()
    {
        BindablePropertyTrigger(RedDotMold.Message);
    }

    #region 剧情
    public void SetStory(RedDotMold key, int count)
    {
        SetBindablePropertyValue(key, count);
        TriggerStoryRedDot();
    }

    /// <summary>
    /// 剧情红点为家园剧情和主线剧情之和
    /// </summary>
    public void TriggerStoryRedDot()
    {
        int old = GetBindablePropertyValue(RedDotMold.Story);
        int value = GetBindablePropertyValue(RedDotMold.TownStory) + GetBindablePropertyValue(RedDotMold.TownMainStory);
        // The value is written directly and Notify is called even if it did not change. Example:
        // TownStory 1 plus TownMainStory 2 gives Story 3.
        mValues[RedDotMold.Story] = value;
        Notify(RedDotMold.Story, old, value);
    }
    #endregion

    /// <summary>
    /// 活动任务页签：有完成的任务时显示红点
    /// </summary>
    public void SetActivityTaskTabRedDot(int activityID, int[] tabIDs, TabControl tabControl)
    {
        var tabModel = ModelMgr.GetInstance().GetModel<MissionTabDataModel>().Get(activityID);
        // A null tabIDs gives an empty array. A missing activity or tab leaves its entry false,
        // and a tab becomes true at its first finished task.
        bool[] states = new bool[tabIDs == null ? 0 : tabIDs.Length];
        for (int i = 0; i < states.Length; i++)
        {
            var tab = tabModel == null ? null : tabModel.Get(tabIDs[i]);
            if (tab == null) continue;
            foreach (var task in tab.Tasks)
            {
                if (task.finish)
                {
                    states[i] = true;
                    break;
                }
            }
        }
        tabControl.RefreshHead(states);
    }

    /// <summary>
    /// 登入时道具中的建筑图纸，引导用
    /// </summary>
    public void UpdateNewBuildBluePrintRedDotInfoForGuide(IList<JsonData> user_item)
    {
        HashSet<int> blueprints = new HashSet<int>();
        foreach (var kv in ConfigModel<BuildingConfig>.Datas)
        {
            blueprints.Add(kv.Value.item_id);
        }
        // The set is rebuilt from the given item list, so earlier entries are dropped.
        NewBuildBluePrints.Clear();
        foreach (JsonData item in user_item)
        {
            int item_id = item["item_id"].ToInt();
            if (blueprints.Contains(item_id))
            {
                NewBuildBluePrints.Add(item_id);
            }
        }
    }
}
