/*
 * Lets a horizontally paged login reward view sit inside a vertical scroll area, and runs the town
 * login reward dialog built on it. At drag start, PageViewDrag picks whichever axis moved more and
 * sends the whole gesture either to the page view or to the ScrollRect. It also replays plain taps
 * onto the button under the pointer on the current page. TownLoginRewardView loads pages from
 * LoginRewardDataModel into its PageViewController and fills each page cell when the controller
 * asks. It changes the title art and date range once paging settles. If the model has no next page
 * yet, it sends the daily reward request instead, and __User_LoginReward runs the same load again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageViewDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, IPointerClickHandler
{
    public PageViewController pageView;
    public ScrollRect scrollRect;
    bool dragPageView = false;
    bool isDrag = false;

    void Start()
    {
        EventTrigger eventTrigger = pageView.GetComponent<EventTrigger>();
        if (eventTrigger)
        {
            Destroy(eventTrigger);
        }        
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        // Equal deltas go to the page view. A delta of (3, -5) is mostly vertical, so it goes to
        // the scroll rect.
        if (Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y))
        {
            dragPageView = false;
        }
        else
        {
            dragPageView = true;
        }

        if (dragPageView)
        {
            pageView.OnScrollBegan(eventData);
        }
        else
        {
            scrollRect.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // The target chosen in OnBeginDrag holds for the whole gesture, even if the direction
        // changes later.
        if (dragPageView)
        {
            pageView.OnScrollDraging(eventData);
        }
        else
        {
            scrollRect.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        if (dragPageView)
        {
            pageView.OnScrollEnded(eventData);
        }
        else
        {
            scrollRect.OnEndDrag(eventData);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that arrives while isDrag is still true is dropped, so it does not fire a
        // button.
        if (isDrag)
        {
            return;
        }
        // The cast needs the current page to be a LoginRewardPageCell.
        LoginRewardPageCell currentPage = pageView.CurrentPage as LoginRewardPageCell;
        var icons = currentPage.RewardIcons;
        foreach(var icon in icons)
        {
            VELDEBEXButton button = icon.ResourceIcon.GetComponentInChildren<VELDEBEXButton>(false);
            // Hit-tests the button's rect against the screen point using the press camera. The
            // first icon that contains the point gets the click, and the loop stops there.
            bool isUIClick = button && RectTransformUtility.RectangleContainsScreenPoint(button.Rect(), eventData.position, eventData.pressEventCamera);
            if(isUIClick)
            {
                button.OnPointerClick(eventData);
                break;
            }
        }
    }

    public void OnScroll(PointerEventData eventData)
    {
        scrollRect.OnScroll(eventData);
    }
}

public class TownLoginRewardView : ViewController
{
    public UIImage TitleBG;
    public UIText ActivityTime;
    public PageViewController PageController;
    protected LoginRewardDataModel mLoginRewardDataModel;
    private List<LoginRewardPage> _pages;
    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    protected override void Awake()
    {
        base.Awake();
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
        // A null next page means the data has not arrived yet, so the view asks for the daily
        // reward and does not load any pages.
        LoginRewardPage page = mLoginRewardDataModel.GetNextPage();
        if (page == null)
        {
            LoginRewardRequest.GetDailyReward();
            return;
        }
        _pages = mLoginRewardDataModel.GetPages();
        PageController.PageCount = _pages.Count;
        // Each load starts again from the first page.
        PageController.PageIndex = 0;
        PageController.Reload();
    }

    private void SetTitleInfo(LoginRewardPage _page)
    {
        TitleBG.spriteInfo = _page.GetTitleBG();
        TitleBG.SetNativeSize();
        // Common pages hide the date range. Other pages show their start and end times through a
        // formatted text entry.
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

    public void OnPageChanged(PageViewCell cell, int index)
    {
        // Page callbacks can arrive before UpdateRewardInfo has filled _pages, so they are ignored
        // until then.
        if (_pages == null || _pages.Count <= 0)
        {
            return;
        }
        LoginRewardPageCell lrp = cell as LoginRewardPageCell;
        lrp.SetPage(_pages[index]);
    }
    /// <summary>
    /// -1 never matches a real index, so the first completed page change always sets the title.
    /// </summary>
    int pageIndex = -1;
    public void OnPageChangedComplete()
    {
        // The title only changes when the index actually changes. Going from 0 to 1 updates it,
        // and a second completion at 1 does nothing.
        if (pageIndex != PageController.PageIndex)
        {
            pageIndex = PageController.PageIndex;
            SetTitleInfo(_pages[pageIndex]);
        }
    }

    public void OnPageLeft()
    {
        PageController.MovePage(false);
    }

    public void OnPageRight()
    {
        PageController.MovePage(true);
    }

    public override void OnCloseClick()
    {
        base.OnCloseClick();
        // Page data is cleared when the dialog closes, so the next opening reloads from the model.
        mLoginRewardDataModel.ClearPages();
    }

    #region UI完取回调
    void __User_LoginReward()
    {
        UpdateRewardInfo();
    }

    #endregion
}
