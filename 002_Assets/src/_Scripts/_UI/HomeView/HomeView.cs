/*
 * Main home screen: a master view that opens the top bar on start and redraws its parts on each
 * refresh. A refresh sets the Live2D helper, decides whether to pop the login reward, reloads the
 * activity banner and the mystery shop and multi-boss buttons, and triggers the home red dots.
 * Most buttons open a view through OpenView. Several send a request first and open the view only
 * in its callback or in a double-underscore handler. The friend button pairs a flag with
 * __Friend_FansList so that the friend view opens only after a fetch this screen started.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using AVG;

public class HomeView : ViewController
{
    public VELDEBEXButton MoreInfo;
    public Transform MoreInfoImage;
    public VELDEBEXButton Shops;

    //远程配置的按钮
    public VELDEBEXButton mysteryShopBtn;
    public VELDEBEXButton multyBossBtn;

    //任务邮件好友烹饪厨房
    public VELDEBEXButton Tasks;        //任务
    public VELDEBEXButton Friends;      //好友
    public VELDEBEXButton Emails;       //邮件
    

    public Transform MoreInfoTrans;   //设置按钮和活动按钮组
    
    public VELDEBEXButton DailyActivityBtn;
    

    public RunText RunningText;
    public TipsBar SuccessTips;

    public OperateActivityPage OperateActivityUI;

    public Live2DRole MainRole;
    AudioPlayer helperAudio;

    /// <summary>
    /// Set by OnClickFriends and cleared by __Friend_FansList, so only fetches started here open
    /// the friend view.
    /// </summary>
    bool isGetFriendData = false;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.MasterView; }
    }


    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.Conflict;
        }
    }


    /// <summary>
    /// Tracks which way the more-info group slides next; it starts out extended.
    /// </summary>
    bool isextended = true;
    //额外活动也在这里添加接口

    void Start()
    {
        RunningText.BeginRun(TextConfig.Tr(11900002));
        // The top resource bar is opened as a separate view alongside this one.
        Navigation.OpenViewAsync<HomeTopView>(false);
        UimodulecheckConfig.Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Navigation.Bg.Live2D.SetActiveEx(true);
        // A heartbeat is sent on every enable; its reply reaches __User_HeartBeat, which refreshes
        // the red dots.
        HeartBeatRequest.SendHeartBeat();

    }

    public override void RefreshUI()
    {
        base.RefreshUI();

        //右下角Live2D
        Navigation.Bg.SetLive2d(UserModel<RoleModel, RoleConfig>.Get(PlayerModel.helper_id), 240f);

        //登陆奖励
        if (BubbleAVGView.View == null)//如果气泡UI还活着，那么先不弹登陆奖励，允许重复点hook，UI刷新不会直接弹出奖励
        {
            LoginRewardDataModel lrdm = ModelMgr.GetInstance().GetModel<LoginRewardDataModel>();
            //如果有里层的则普通弹，里层打开完后打开下一层（或者小返回也会打开）
            if (lrdm.HaveNext() && !lrdm.homeLoginIsOpened)
            {
                // The flag is set before the view opens, so later refreshes do not queue the
                // reward a second time.
                lrdm.homeLoginIsOpened = true;
                Navigation.OpenViewDelay<LoginRewardView>(false);
            }
        }
        else
        {
            //如果是剧情完成赠礼，那么等气泡出完界面 打开剧情礼包
            AlertHelper.OpenHomeFriendlyReward();
        }

        // Rebuilds the banner each refresh from the currently valid configs.
        UpdateOperateActivityUI();
        UpdateMysteryShopBtn();
        // The multi-boss button is visible only when OpenModuleConfig reports that view open.
        multyBossBtn.SetActiveEx(OpenModuleConfig.CheckOpenState("MultyBossView"));

        UpdateRedTipState();
    }

    public void __Store_GoodsRecord()
    {
    }

    #region 打开各种view
    //召唤
    public void OnClickZhaoHuan()
    {
        OpenView<LotterySelectView>();
    }

    //梦之霍尼亚

    public void OnClickVELDEBEX()
    {
        VELDEBEXTownHelper.JumpToTown();
    }

    public void OnClickTanSuo()
    {
        // Opens the quest screen on the map of the latest next map event.
        QuestView.OpenView(MapEventModel.latest_next_event.Config.map_id);
    }

    //编队
    public void OnClickBianDui()
    {
        OpenView<TeamEditView>();
    }

    public void OnClickRoleList()
    {
        OpenView<RoleListView>();
    }

    /// <summary>
    /// Every view opened through this helper is passed true as the first argument, unlike the top
    /// bar, notice, help, daily activity and option views, which pass false.
    /// </summary>
    private void OpenView<T>(Callback_Object callback = null) where T : ViewController
    {
        Navigation.OpenViewAsync<T>(true, callback);
    }

    #endregion
    //每日活动
    public void OnClickDailyActivity()
    {
        //剧情屏蔽
        if (BubbleAVGView.IsActive()) return;

        Navigation.OpenViewAsync<DailyActivityView>(false, (ret)=> {
            (ret as DailyActivityView).SetType(DailyActivityData.ActivityType.All);
        });
    }

    void UpdateDailyActivityBtn()
    {
        DailyActivityData data = ModelMgr.GetInstance().GetModel<DailyActivityData>();
        // The button is visible only when at least one daily activity of any type exists.
        DailyActivityBtn.SetActiveEx(data.GetDailyActivities(DailyActivityData.ActivityType.All).Count > 0);
    }

    void __DailyActivity()
    {
        UpdateDailyActivityBtn();
    }
    
    void UpdateOperateActivityUI()
    {
        List<ActivityBannerConfig> configs = ActivityBannerConfig.GetValidConfigs();
        // The banner is hidden when no configs are valid; SetConfig then returns early because the
        // object is inactive, so the old list is kept.
        OperateActivityUI.SetActiveEx(configs.Count > 0);

        OperateActivityUI.SetConfig(configs, OperateActivityPage.OpenFrom.FromHome);
    }

    void __OperateActivity()
    {
        UpdateOperateActivityUI();
    }
    #region  刷新活动结局界面

    //烹饪 
    public void OnClickCook()
    {
        // If cooking data is not loaded yet, the record is requested and __Cook_CookRecord opens
        // the view when it arrives.
        if (CookModel.IsInit)
        {
            OpenView<CookingView>();
        }
        else
            CookingRequest.GetRecord();
    }

    public void __Cook_CookRecord()
    {
        OpenView<CookingView>();
    }
    //好感度诗词
    public void OnClickMoreInfo()
    {
        // An extended group slides to x -450 and a collapsed one to 259 over 0.2 s; MoveOver flips
        // the arrow only once the tween finishes.
        float endvalue = 259;
        if (isextended)
        {
            endvalue = -450;
        }

        MoreInfoTrans.DOLocalMoveX(endvalue, 0.2f).onComplete += MoveOver;

        // The flag flips at once, before the tween ends.
        isextended = !isextended;
    }

    public void MoveOver()
    {
        MoreInfoImage.transform.Rotate(Vector3.back * 180);
    }

    //商店
    public void OnClickShops()
    {
        OpenView<StoreMainView>();
    }

    public void OnClickMultyBoss()
    {
        MultyBossRequest.GetOpenData(()=> 
        {
            OpenView<MultyBossView>();
        });
    }

    public void OnClickMemoryLottery()
    {
        OpenView<MemoryLotteryView>();
    }

    public void OnClickMysteryShop()
    {
        MysteryShopData m = ModelMgr.GetInstance().GetModel<MysteryShopData>();
        // Nothing happens while the shop is closed; otherwise the item list is fetched and the
        // view opens in its callback.
        if (m.IsOpen)
        {
            MysteryShopRequest.GetItemList(()=> 
            {
                OpenView<MysteryShopView>();
            });
        }
    }

    void UpdateMysteryShopBtn()
    {
        MysteryShopData m = ModelMgr.GetInstance().GetModel<MysteryShopData>();
        mysteryShopBtn.gameObject.SetActiveEx(m.IsOpen);
    }

    void __mystery_Close()
    {
        UpdateMysteryShopBtn();
    }
    //事件
    public void OnClickTasks()
    {
        // Tab data is reset before the fetch; the list view opens in MissionCallBack once tasks
        // arrive.
        ModelMgr.GetInstance().GetModel<MissionTabDataModel>().Initialization();
        MissionRequest.GetTaskList(MissionCallBack); 
    }

    public void MissionCallBack()
    {
        OpenView<MissionListView>(ret =>
        {
            (ret as MissionListView).CreateTabControl();
        });
    }


    public void OnClickFriends()
    {
        // Resets friend data and requests the follow list; FriendView opens later, when
        // __Friend_FansList fires with the flag still set.
        isGetFriendData = true;
        ModelMgr.GetInstance().GetModel<FriendDataModel>().ResetData();
        FriendRequest.GetFollowList();
    }
    public void __Friend_FansList()
    {
        // Clearing the flag first means later fans-list updates do not reopen the view.
        if (isGetFriendData)
        {
            isGetFriendData = false;
            OpenView<FriendView>();
        }
    }

	public void OnClickEmails()
	{
        // Mail data is reset before the fetch; OpenMailView runs as the request callback.
        ModelMgr.GetInstance().GetModel<MailDataModel>().Initialization();
        MailRequest.GetMails(OpenMailView);
	}
    
    public void __Mail_GetMail_1()
    {
    }
    
    public void OpenMailView()
    {
        OpenView<MailListView>();
    }

    public void OnClickWareHouse()
    {
        OpenView<WareHouseListView>();
    }

    public void OnClickRoleStory()
    {
        OpenView<RolesStoryView>();
    }

    public void OnClickMerge()
    {
        // Opens the merge view preset to material merging for the building with config id 121003.
        OpenView<BuildingMergeView>(ret =>
        {
            (ret as BuildingMergeView).SetMerge(BuildingModel.GetFromConfigId(121003), MergeType.Material);
        });
    }
    public void OnClickIllustation()
    {
        OpenView<MemoryView>();
    }

    public void OnClickBook()
    {
        OpenView<BookView>();
    }

    public void OnClickHarem()
    {
        // This button only shows a localized message.
        TextChangedView.AddChangedAndShow(TextConfig.Tr(10000004));
    }
    public void OnClickTrump()
    {
        OpenView<TrumpListView>();
    }


    #endregion

    public void OnClickNotice()
    {
        Navigation.OpenViewAsync<UINoticeView>(false);
    }

    public void OnClickHelp()
    {
        Navigation.OpenViewAsync<UIHelpView>(false);
    }


    private void UpdateRedTipState()
    {
        RedDotDataModel m = ModelMgr.GetInstance().GetModel<RedDotDataModel>();
        m.TriggerHomeRedDot();
    }
    #region 刷新消息
    
    /// <summary>
    /// 刷新滚动消息
    /// </summary>
    /// <param name="o"></param>
    void RefreshRunText(System.Object o)
    {
        Utils.Log(o);
    }
    
    /// <summary>
    /// 刷新登陆奖励按钮
    /// </summary>
    void __LoginReward()
    {
        // Any login reward update reruns the full refresh, including the login reward popup check.
        RefreshUI();
    }

    void __User_HeartBeat()
    {
        UpdateRedTipState();
    }
    #endregion
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The helper voice is released only if one was created.
        if (helperAudio != null)
        {
            helperAudio.SetVoiceDesrtoy();
        }
    }
}
