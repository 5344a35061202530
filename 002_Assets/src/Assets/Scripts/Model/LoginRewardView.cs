/*
 * Shows queued login-reward pages one at a time. UpdateRewardInfo takes the next page from
 * LoginRewardDataModel. If there is none, it calls LoginRewardRequest.GetDailyReward and stops.
 * Otherwise it builds pooled rows and icons, sets the background and title images, and shows the
 * activity time range. Rows hold 5 icons, or 4 on Common pages. After the layout is built, the
 * SetScroll coroutine decides whether scrolling is needed and scrolls to the current day's row.
 * Closing drops the current page and either shows the next one or closes the view and opens the
 * home friendly reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;

public class LoginRewardView : ViewController
{

    public UIImage ViewBG;
    public UIImage TitleBG;
    public UIText ActivityTime;
    public RectTransform ItemPar;
    public GameObject ItemPrefab;
    public HorizontalLayoutGroup horizontalGroup;

    private LoginRewardPage _page = null;
    protected LoginRewardDataModel mLoginRewardDataModel;

    private const int ColumnCount = 5;

    private List<LoginRewardModel> _models = new List<LoginRewardModel>();

    private List<LoginRewardIconNew> rewardIcons = new List<LoginRewardIconNew>();                        // 标准奖励格子列表
    private List<HorizontalLayoutGroup> groups = new List<HorizontalLayoutGroup>();                       // 横排容器列表

    public override ViewQueue MyViewQueue { get { return ViewQueue.MasterView; } }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Fetched in Awake so that it is ready before Start's first refresh.
        mLoginRewardDataModel = ModelMgr.GetInstance().GetModel<LoginRewardDataModel>();
    }

    // Use this for initialization
    public void Start()
    {
        UpdateRewardInfo();
    }

    /// <summary>
    /// 刷新Reward显示
    /// </summary>
    public void UpdateRewardInfo()
    {
        ResetData();
        // With no page, nothing else is touched, so the previous layout and images stay as they
        // were.
        if (_page == null)
        {
            return;
        }
        CreateGroups(_models.Count);
        CreateItems(_models.Count);
        MoveIcons(_models.Count);
        SetIconReward();

        // 更新静态图片
        ViewBG.spriteInfo = _page.GetIcon();
        TitleBG.spriteInfo = _page.GetTitleBG();
        TitleBG.SetNativeSize();
        if (_page.pageType == LoginPageType.Common)
        {
            ActivityTime.gameObject.SetActiveEx(false);
        }
        else
        {
            ActivityTime.gameObject.SetActiveEx(true);
            string startTimeStr = GameTimeTool.GetEventTimeStr(_page.start_time);
            string endTimeStr = GameTimeTool.GetEventTimeStr(_page.end_time);
            ActivityTime.text = TextConfig.Tr(11900007, startTimeStr, endTimeStr);
        }
    }

    public void ResetData()
    {
        // _page is replaced on every call, including with null.
        _page = mLoginRewardDataModel.GetNextPage();
        if (_page == null)
        {
            LoginRewardRequest.GetDailyReward();
            return;
        }
        List<LoginRewardModel> models = _page.Rewards;
        _models.Clear();
        _models.AddRange(models);
    }

    public override void OnCloseClick()
    {
        // 只看一遍的时候，只展示一次
        if (mLoginRewardDataModel.openState == LoginRewardOpenState.LookOver && (_page.Rewards[_page.day - 1].state == LoginRewardState.Done))
        {
            // In LookOver mode, a close click does nothing once the current day's reward is Done.
            // Day is 1-based, so day 3 checks Rewards[2].
            return;
        }

        // The page is removed before HaveNext runs, so the check only sees the pages that remain.
        mLoginRewardDataModel.RemoveCurrentPage();
        if (mLoginRewardDataModel.HaveNext())
        {
            UpdateRewardInfo();
        }
        else
        {
            base.OnCloseClick();
            // 检查家园好友奖励
            AlertHelper.OpenHomeFriendlyReward();
        }

    }

    /// <summary>
    /// 创建足够的横排容器
    /// </summary>
    /// <param name="itemCount"></param>
    void CreateGroups(int itemCount)
    {
        // This must match the column count used in MoveIcons and SetScroll, or row indexes would
        // point at the wrong or missing rows.
        int columnCount = ColumnCount;
        if (_page.pageType == LoginPageType.Common)
        {
            columnCount = 4;
        }
        // For example, 7 rewards on a non-Common page give ceil(7/5) = 2 rows.
        int groupCount = Mathf.CeilToInt((float)itemCount /  columnCount);
        for (int i = groups.Count; i < groupCount; i++)
        {
            var instance = GameObject.Instantiate(horizontalGroup, horizontalGroup.transform.parent, false);
            instance.gameObject.SetActiveEx(true);
            instance.transform.SetAsLastSibling();
            groups.Add(instance);
        }

        for (int i = 0; i < groups.Count; i++)
        {
            groups[i].gameObject.SetActiveEx(i < groupCount);
            if (i < groupCount)
            {
                if (_page.pageType == LoginPageType.Common)
                {
                    groups[i].padding = new RectOffset(0, 0, 0, 0);
                    groups[i].childAlignment = TextAnchor.MiddleCenter;
                }
                else
                {                    
                    groups[i].padding = horizontalGroup.padding;
                    groups[i].childAlignment = horizontalGroup.childAlignment;
                }          
            }
        }

        // Started on each rebuild, so scrolling is re-evaluated for every page shown.
        StartCoroutine(SetScroll());
    }

    IEnumerator SetScroll()
    {
        // Waiting one frame lets the layout groups size ItemPar before its rect is read.
        yield return null;
        // ItemPar's parent is expected to be a RectTransform that carries both an Image and a
        // ScrollRect.
        RectTransform scrollTrans = (RectTransform)ItemPar.parent;
        var maskImage = scrollTrans.GetComponent<Image>();
        var scrollRect = scrollTrans.GetComponent<ScrollRect>();
        if (ItemPar.rect.height > scrollTrans.rect.height)
        {
            maskImage.enabled = true;
            scrollRect.enabled = true;
            // Scroll range is the amount by which the content is taller than the viewport.
            float maxheight = ItemPar.rect.height - scrollTrans.rect.height;
            var toupLayout = ItemPar.GetComponent<VerticalLayoutGroup>();
            float preHeight = (horizontalGroup.transform as RectTransform).rect.height;
            // For example, a row 100 high with a top padding of 20 and spacing of 10 gives 150 +
            // 20 + 10 = 180.
            float targetHeight = preHeight * 1.5f + toupLayout.padding.top + toupLayout.spacing;
            int columnCount = _page.pageType == LoginPageType.Common ? 4 : ColumnCount;
            // Day 0 is clamped to row 0. Day 7 with 5 columns gives 6 / 5 = row 1.
            int currentIndex = Mathf.Max(_page.day - 1, 0) / columnCount;
            float posy = (groups[currentIndex].transform as RectTransform).anchoredPosition.y;
            Vector2 tmp = ItemPar.anchoredPosition;
            // For example, a row at y = -400 with a target of 180 gives an offset of 220, clamped
            // to the range 0 to maxheight.
            tmp.y = Mathf.Clamp(-posy - targetHeight, 0, maxheight);
            ItemPar.anchoredPosition = tmp;
        }
        else
        {
            // The content fits inside the viewport, so the mask and scrolling are turned off.
            maskImage.enabled = false;
            scrollRect.enabled = false;
        }
    }

    /// <summary>
    /// 把Icon挪到相应的group上
    /// </summary>
    void MoveIcons(int itemCount)
    {
        int columnCount = ColumnCount;
        if (_page.pageType == LoginPageType.Common)
        {
            columnCount = 4;
        }
        for (int i = 0; i < itemCount; i++)
        {
            int groupIndex = i / columnCount;
            int itemIndex = i % columnCount;
            rewardIcons[i].transform.SetParent(groups[groupIndex].transform);
            // The slot within the row sets the left-to-right order of the icons.
            rewardIcons[i].transform.SetSiblingIndex(itemIndex);
        }
    }

    // 创建足够的物品
    void CreateItems(int itemCount)
    {
        if (itemCount > rewardIcons.Count)
        {
            CreateNewItems(itemCount, rewardIcons);
        }
        // Re-activates the first itemCount icons and deactivates the rest.
        HideOldItems(itemCount, rewardIcons);
    }

    /// <summary>
    /// 创建新Icon
    /// </summary>
    void CreateNewItems(int itemCount, List<LoginRewardIconNew> list)
    {
        int index = list.Count;
        for (int i = index; i < itemCount; i++)
        {
            // Created under the template row; MoveIcons reparents it afterwards.
            GameObject go = GameObject.Instantiate(ItemPrefab, horizontalGroup.transform, false);
            go.SetActiveEx(true);
            LoginRewardIconNew item = go.GetComponent<LoginRewardIconNew>();
            item.OnCreate();
            item.rectTransform.localScale = Vector3.one;
            list.Add(item);
        }
    }

    /// <summary>
    /// 隐藏旧Icon
    /// </summary>
    void HideOldItems(int itemCount, List<LoginRewardIconNew> list)
    {
        int length = list.Count;
        for (int i = 0; i < length; i++)
        {
            list[i].gameObject.SetActiveEx(i < itemCount);
        }
    }

    /// <summary>
    /// 为Icon设置奖励
    /// </summary>
    void SetIconReward()
    {
        int count = _models.Count;
        for (int i = 0; i < count; i++)
        {
            LoginRewardIconNew icon = rewardIcons[i];
            icon.SetLoginReward(_models[i]);
        }
    }

    #region UI完取回调
    void __User_LoginReward()
    {
        // Rebuilds from whatever page the model returns now, or requests a reward again if no page
        // is queued.
        UpdateRewardInfo();
    }

    #endregion
}
