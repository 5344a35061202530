/*
 * Rotating banner strip for operating activities: a PageViewController shows one page per entry
 * and advances itself every ten seconds. SetConfig, or SetModel, supplies the list, sets arrows
 * and looping, and resets the pager to its first page and the timer to unstarted. OnPageChange
 * fills a page's image, and OnClickActivity either opens the linked Boss or Quest activity or
 * follows the banner's jump unit. Update, page filling and clicks all read the config list, so
 * SetConfig needs to have run before the object's first active frame. The model-based methods
 * mirror these for the _activities list.
 */
using UnityEngine;
using System.Collections.Generic;

public class OperateActivityPage : MonoBehaviour
{
    /// <summary>
    /// Decides whether a Quest jump clears QuestViewHelper.last_map_id; only FromHome clears it.
    /// </summary>
    public enum OpenFrom : sbyte
    {
        FromHome,
        FromQuest
    }

    public PageViewController Page;


    public VELDEBEXButton LeftBtn;
    public VELDEBEXButton RightBtn;

    OpenFrom openFrom;


    #region config

    List<ActivityBannerConfig> activityBannerConfigs;

    #endregion

    #region model
    List<OperateActivityModel> _activities;
    #endregion

    /// <summary>
    /// Captured in Awake from the page prefab's first image; used whenever an entry has no icon.
    /// </summary>
    SpriteInfo defaultSprite;

    void Awake()
    {
        // Awake runs before SetConfig can load pages, so the prefab still holds its original
        // sprite here.
        defaultSprite = Page.PagePrefab.GetComponentInChildren<UIImage>().spriteInfo;
    }

    public void SetConfig(List<ActivityBannerConfig> cfgs, OpenFrom from)
    {
        // While inactive the call is ignored, so the previous list and pager state stay as they
        // were.
        if (!gameObject.activeSelf)
            return;

        openFrom = from;
        activityBannerConfigs = cfgs;
        // Arrows and looping need at least two entries. With one config there are no arrows, no
        // looping and PageCount is 1.
        LeftBtn.SetActiveEx(activityBannerConfigs.Count > 1);
        RightBtn.SetActiveEx(activityBannerConfigs.Count > 1);
        Page.PageLoop = activityBannerConfigs.Count > 1;
        Page.PageCount = activityBannerConfigs.Count;
        Page.PageIndex = 0;
        Page.Reload();
        // Resetting to -1 restarts the auto-advance countdown on the next Update.
        currTime = -1;
    }

    //UI加载完立刻执行，goaway回来后要再次调用
    public void SetModel(List<OperateActivityModel> models)
    {
        if (!gameObject.activeSelf)
            return;

        _activities = models;
        LeftBtn.SetActiveEx(_activities.Count > 1);
        RightBtn.SetActiveEx(_activities.Count > 1);
        Page.PageLoop = _activities.Count > 1;
        Page.PageCount = _activities.Count;
        Page.PageIndex = 0;
        Page.Reload();
        currTime = -1;
    }


    /// <summary>
    /// Seconds between automatic page moves.
    /// </summary>
    float intervalTime = 10.0f;
    /// <summary>
    /// -1 marks the timer as not started; the first Update after a reset stamps the current time.
    /// </summary>
    float currTime = -1f;

    void Update()
    {
        UpdateByConfig();
    }

    void UpdateByModel()
    {
        if (_activities.Count < 2)
            return;
        if (currTime == -1)
            currTime = Time.time;
        if (Time.time - currTime > intervalTime)
        {
            currTime = Time.time;
            OnClickRightBtn();
        }
    }

    /// <summary>
    /// With fewer than two banners, nothing ever auto-advances. Otherwise, if the timer is stamped
    /// at t=5, the first frame past t=15 moves right and restamps.
    /// </summary>
    void UpdateByConfig()
    {
        if (activityBannerConfigs.Count < 2)
            return;
        if (currTime == -1)
            currTime = Time.time;
        if (Time.time - currTime > intervalTime)
        {
            currTime = Time.time;
            OnClickRightBtn();
        }
    }

    public void OnClickLeftBtn()
    {
        Page.MovePage(false);
    }

    public void OnClickRightBtn()
    {
        Page.MovePage(true);
    }

    /// <summary>
    /// Called by the pager with the cell being shown and the entry index it should display.
    /// </summary>
    public void OnPageChange(PageViewCell cell, int index)
    {
        UpdatePageByConfig(cell, index);
    }

    void UpdatePageByModel(PageViewCell cell, int index)
    {
        if (_activities == null)
        {
            return;
        }
        UIText text = cell.GetComponentInChildren<UIText>();
        UIImage img = cell.GetComponentInChildren<UIImage>();
        OperateActivityModel activity = _activities[index];
        // The model variant also writes the activity name and id into the text; the config variant
        // sets only the image.
        text.text = activity.act_name + "   ActID:" + activity.act_id;
        SpriteInfo info = activity.GetIcon();
        if (info != null)
        {
            img.spriteInfo = info;
        }
        else
        {
            img.spriteInfo = defaultSprite;
        }
    }

    void UpdatePageByConfig(PageViewCell cell, int index)
    {
        if (activityBannerConfigs == null)
        {
            return;
        }
        UIText text = cell.GetComponentInChildren<UIText>();
        UIImage img = cell.GetComponentInChildren<UIImage>();
        ActivityBannerConfig config = activityBannerConfigs[index];
        SpriteInfo info = config.GetIcon();
        if (info != null)
        {
            img.spriteInfo = info;
        }
        else
        {
            img.spriteInfo = defaultSprite;
        }
    }

    /// <summary>
    /// Restamps the timer at the end of every page move, manual or automatic, so the next automatic
    /// step comes a full interval later.
    /// </summary>
    public void OnPageChangeComplate()
    {
        currTime = Time.time;
    }

    public void OnClickActivity(PageViewCell cell)
    {
        OnClickByConfig(cell);
    }

    void OnClickByModel(PageViewCell cell)
    {
        // cell.PageIndex indexes the list that was last loaded, so it has to be the list the pager
        // was built from.
        OperateActivityModel m = _activities[cell.PageIndex];
        if (m.IsValid())
        {
            ModelMgr.GetInstance().GetModel<OperateActivityData>().currAct = m;
            switch ((OperateActivityData.ActType)m.type)
            {
                case OperateActivityData.ActType.Boss:
                    // The boss info is fetched first; the entry view opens only in the callback,
                    // with Home set as the open source before SetModel.
                    BossActivityRequest.BossActInfo(m.act_id, () =>
                    {
                        ViewController.Navigation.OpenViewAsync<BossActivityEntryView>(false, ret =>
                        {
                            BossActivityModel.SetOpenFrom(BossActivityModel.OpenFrom.Home);
                            (ret as BossActivityEntryView).SetModel(m);
                        });
                    }, true);
                    break;
                case OperateActivityData.ActType.Quest:
                    QuestViewHelper.last_map_id = -1;
                    QuestView.OpenView(m.map_id);
                    break;
            }
        }
        else
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200095));
        }
    }

    void OnClickByConfig(PageViewCell cell)
    {
        ActivityBannerConfig config = activityBannerConfigs[cell.PageIndex];
        // An invalid banner is ignored silently, while a valid one whose condition fails shows the
        // condition's description.
        if (!config.IsValid())
        {
            return;
        }

        if (!config.Condition.CanEnter())
        {
            TextChangedView.AddChangedAndShow(config.Condition.GetConditionDes());
            return;
        }

        // With no jump unit, the banner's event_id is resolved to a loaded activity and opened by
        // its type.
        if (config.Jump.Unit == null)
        {
            var data = ModelMgr.GetInstance().GetModel<OperateActivityData>();
            OperateActivityModel m = data.GetActivityById(config.event_id);
            if (m != null)
            {
                // currAct is set before either view opens, so the opened view can read the chosen
                // activity.
                data.currAct = m;
                switch ((OperateActivityData.ActType)m.type)
                {
                    case OperateActivityData.ActType.Boss:
                        BossActivityRequest.BossActInfo(m.act_id, () =>
                        {
                            ViewController.Navigation.OpenViewAsync<BossActivityEntryView>(false, ret =>
                            {
                                BossActivityModel.SetOpenFrom(BossActivityModel.OpenFrom.Home);
                                (ret as BossActivityEntryView).SetModel(m);
                            });
                        }, true);
                        break;
                    case OperateActivityData.ActType.Quest:
                        //不是从选区界面进入则置为-1
                        if (openFrom == OpenFrom.FromHome)
                        {
                            QuestViewHelper.last_map_id = -1;
                        }
                        QuestView.OpenView(m.map_id);
                        break;
                }
            }
            else
            {
                Utils.LogError(string.Format("运营活动 act_id: {0} 不存在！", config.event_id));
            }
        }
        else
        {
            // The last entry of unit.values, parsed as a bool, decides whether the top view is
            // shown. An empty list or an unparsable value gives true. For example, "false" gives
            // false and "3" gives true.
            bool showTopView = true;
            JumpUnit unit = config.Jump.Unit;
            if (unit.values.Count > 0)
            {
                int index = unit.values.Count - 1; ;
                if (!bool.TryParse(unit.values[index], out showTopView))
                {
                    showTopView = true;
                }
            }
            NavigateController.JumpTo(unit, showTopView);
        }
    }
}
