/*
 * Shows the quest map screen: one map's explore points, an encounter marker, auto-quest counters,
 * and buttons for the mystery shop, daily, operate and activity-task features. Map changes go
 * through the static OpenView, which swaps a closed map for the highest opened main map, requests
 * map info, switches navigation to this view, records the last map id per type and enters the
 * matching mode component; the explore and activity components call InitWithMapId. InitWithMapId
 * builds the sorted model list and the point objects, which RefreshUI later rebinds in place,
 * pairing _models and _questPoints by index. Each Awake points currQuestView at that instance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class QuestView : ViewController
{
    public bool FromJump;   //从跳转打开
	public static QuestView currQuestView;
	public UIText MapTitle;  
	public GameObject MapBG;
	public GameObject PointTemple;
    public GameObject PointTemple2;
    [NonSerialized]
    private List<MapExploreModel> _models;
	[NonSerialized]
	private List<ExplorePoint> _questPoints = new List<ExplorePoint>();
	public GameObject PointNode;
	public VELDEBEXButton QuestMapBtn;
    public VELDEBEXButton ActivityTaskMainBtn;
	public VELDEBEXButton ActiMapBtn;
    public VELDEBEXButton LeftBtn;
    public VELDEBEXButton RightBtn;
    public GameObject mainMapBtns;
    public GameObject actMapBtns;
    public bool EnterMain = false;
    [NonSerialized]
    private MapModel _map;
    public UIText[] AutoText;
    public GameObject[] AutoEndTip;
    private bool NeedOpenView = false;
    public VELDEBEXButton mysteryShopBtn;
    public DailyActivityPage DailyActivityUI;
    public OperatePage operateUI;
    public OperateActivityPage OperateActivityUI;
    protected RedDotDataModel mRedDotDataModel;
    protected OperateActivityData mOperateActivityData;
    protected bool mOpend = false;
    private int mActivityID;
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.NeedCommonView; }
    }
    public override AidViewType MyAidType
    {
        get { return AidViewType.Top; }
    }
    public override String ViewNameStr
    {
        get {
            // Before any map is set, _map is null and the non-activity title is used.
            if (_map != null && _map.Config.map_type == (int)MapType.Activity)
            {
                return TextConfig.Tr(900612);
            }
            return TextConfig.Tr(900511);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mOpend = false;
        currQuestView = this;
        mRedDotDataModel = ModelMgr.GetInstance().GetModel<RedDotDataModel>();
        mOperateActivityData = ModelMgr.GetInstance().GetModel<OperateActivityData>();
    }

    /// <summary>
    /// Shows the pending single reward list first, then goes on to the trader check.
    /// </summary>
    public void CheckCanShowRewardView()
    {
        if (RewardModel.NeedShow)
        {
            AlertHelper.OpenReward(RewardModel.GetSingleRewardList(), TextConfig.Tr(21002));
        }
        CheckCanShowUpgradeView();
    }

    public void CheckCanShowUpgradeView()
    {
		OpenTrader();
    }
	private void OpenTrader()
	{
		MysteryShopData shopData = ModelMgr.GetInstance().GetModel<MysteryShopData>();
		// The trader dialogue is queued only when the shop is open and flagged to show it;
		// ShowTraderFinished is passed as AddView's second callback.
		if (shopData.IsOpen && shopData.ShowTrader)
		{
			ViewSequence.I.AddView<TraderDialogueView>(ViewHideType.None, o => (o as TraderDialogueView).SetTexts(TraderDialogueView.DialogueType.ComeOut),
			() => shopData.ShowTraderFinished());
		}
	}
    public override void RefreshUI()
    {
        base.RefreshUI();
        UserLvupConfig config = ConfigModel<UserLvupConfig>.Get(PlayerModel.level);
        // The counter reads running auto quests over the level's allowance, e.g. 3 running with
        // map_explore 5 shows 3/5.
        foreach (var item in AutoText)
        {
            item.text = AutoQuestModel.AutoQuestDict.Count.ToString() + "/" + config.map_explore;
        }
        bool have = AutoQuestModel.HaveCompleted();
        foreach (var item in AutoEndTip)
        {
            item.SetActiveEx(have);
        }
        // Without an earlier InitWithMapId, falls back to the latest next event's map, so _map and
        // _models are set before the loop.
        if (_models == null)
        {
            InitWithMapId(MapEventModel.latest_next_event.Config.map_id);
        }
        // Points are rebound by index, relying on InitExplore having built one point per model in
        // the same order.
        for (int i = 0; i < _models.Count; i++)
        {
            _questPoints[i].SeExplorePoint(_models[i], this);
        }
        if (_map.Config.map_type == (int)MapType.Activity)
        {
            actMapBtns.SetActiveEx(true);
            mainMapBtns.SetActiveEx(false);
        }
        else
        {
            actMapBtns.SetActiveEx(false);
            mainMapBtns.SetActiveEx(true);
        }
        UpdateMysteryShopBtn();
        UpdateDailyActivityUI();
        UpdateOperateUI();
        RefreshActivityTaskRedDot();
    }

    protected void RefreshActivityTaskRedDot()
    {
        // The button shows only for ids above 0 and negative ids stop here; the first valid call
        // resets mission tab data and requests the task list, while later calls reuse the cached
        // list.
        mActivityID = mOperateActivityData.GetActivityTaskActID();
        ActivityTaskMainBtn.SetActiveEx(mActivityID > 0);
        if (mActivityID == -1 || mActivityID < 0)
        {
            return;
        }
        if (!mOpend)
        {
            mOpend = true;
            ModelMgr.GetInstance().GetModel<MissionTabDataModel>().Initialization();
            MissionRequest.GetTaskTabList(mActivityID,true, GetActTaskRedDotCallBack);
        }
        else
        {
            GetActTaskRedDotCallBack();
        }
    }

    /// <summary>
    /// Counts the activity's finished tasks into the ExploreActivityTask red dot and fires its
    /// binding; a missing tab or task list leaves the dot as it was.
    /// </summary>
    private void GetActTaskRedDotCallBack()
    {
        MissionTabModel model = ModelMgr.GetInstance().GetModel<MissionTabDataModel>().Get(mActivityID);
        if (model == null)
        {
            return;
        }
        List<ActivityTaskModel> listInfo = model.GetActivityTasks();
        if (listInfo == null)
        {
            return;
        }
        mRedDotDataModel.SetBindablePropertyValue(RedDotMold.ExploreActivityTask, listInfo.CountEx(task => task.finish));
        mRedDotDataModel.BindablePropertyTrigger(RedDotMold.ExploreActivityTask);
    }

    public void InitWithMapId(int map_id)
    {
        // Asking for the map already shown returns at once, so re-entering does not rebuild the
        // points or the encounter marker.
        if (_map != null && _map.Config.map_id == map_id)
        {
            return;
        }
        // InitData must run first: the later steps read _map and _models, and the jump buttons
        // read what SetJumpInfo set.
        InitData(map_id);
        InitMap();
        InitExplore();
        InitEncounter();
        LeftBtn.gameObject.SetActiveEx(_map.IsCanLeftJump);
        RightBtn.gameObject.SetActiveEx(_map.IsCanRightJump);
        QuestMapBtn.SetSelect(!EnterMain);
        ActiMapBtn.SetSelect(EnterMain);
    }

    private void InitData(int map_id)
    {
        _map = MapModel.Get(map_id.ToString());
        EnterMain = (MapType)_map.Config.map_type == MapType.Main;
        _models = _map.Points;
        // Sorts by descending y; InitExplore sorts again ascending, and that is the order the
        // points are built in.
        _models.Sort(SortType);
        _map.SetJumpInfo();
    }

    private void InitMap()
    {
        MapTitle.text = _map.Config.map_name;
        _map.Config.SetAnimBg(MapBG);
        UserLvupConfig config = ConfigModel<UserLvupConfig>.Get(PlayerModel.level);
        foreach (var item in AutoText)
        {
            item.text = AutoQuestModel.AutoQuestDict.Count.ToString() + "/" + config.map_explore;
        }
    }

    private void InitExplore()
	{
        _questPoints.Clear();
		PointNode.transform.RemoveAllChildren();
		// Ascending y; the cast truncates the difference, so points less than 1 apart compare as
		// equal.
		_models.Sort((a, b) => (int)(a.position.y - b.position.y));
        // One point per model, added to _questPoints in the same order as _models for the index
        // pairing in RefreshUI.
        foreach (var item in _models)
		{
			GameObject go = UnityEngine.Object.Instantiate(PointTemple, PointNode.transform);
			go.SetActiveEx(true);
			ExplorePoint point = go.GetComponent<ExplorePoint>();
			point.SeExplorePoint(item, this);
			_questPoints.Add(point);
		}
	}

    public void InitEncounter()
    {
        // Walks children backwards while destroying, removing every child without an ExplorePoint,
        // such as an earlier encounter marker.
        for (int i = PointNode.transform.childCount - 1; i >= 0; i--)
        {
            var child = PointNode.transform.GetChild(i);
            if (child.GetComponent<ExplorePoint>() == null)
            {
                GameObject.Destroy(child.gameObject);
            }
        }

        if (PlayerModel.encounter != null && PlayerModel.encounter.IsOpen && PlayerModel.encounter.AtMap(_map))
        {
            GameObject go = UnityEngine.Object.Instantiate(PointTemple2, PointNode.transform);
            go.SetActiveEx(true);
            PlayerModel.encounter.SetPosition(go);
            PlayerModel.encounter.ShowCD(go);

            // newTrigger is consumed once: the first display queues the entrance animation on the
            // marker, and later displays only loop the effect.
            if (PlayerModel.encounter.newTrigger)
            {
                PlayerModel.encounter.newTrigger = false;
                ViewSequence.I.AddView<EncounterAnimView>(ViewHideType.None, ret => (ret as EncounterAnimView).EncounterPoint = go.transform);
            }
            else
            {
                EncounterAnimView.LoopEffect(go.transform);
            }
        }
    }

    public void BackMainOrExploreMap()
    {
        // OpenView does not set QuestViewHelper.last_map_id for activity maps, so this returns to
        // the last main or explore map, or to the latest event's map when none is recorded.
        if (QuestViewHelper.last_map_id > 0)
        {
            OpenView(QuestViewHelper.last_map_id);
        }
        else
        {
            OpenView(MapEventModel.latest_next_event.Config.map_id);
        }
    }

    public void OnSwitchExplore()
    {
        OpenView(QuestViewExplore.last_map_id);
    }

    public void OnSwitchMain()
    {
        OpenView(QuestViewMain.last_map_id);
    }

    private int SortType(MapExploreModel a, MapExploreModel b)
    {
        // Descending y with each y truncated first: a at 120.7 and b at 80.2 give 80 - 120 = -40,
        // so a sorts before b.
        return (int)b.position.y - (int)a.position.y;
    }

	public static void OpenView(int map_id = 0, int explore_id = 0, bool openAutoQuest = false, Callback callback = null, bool fromJump=false)
	{
		// A closed map is replaced by the highest opened main map; with none open, a warning is
		// logged and nothing opens.
		if (!MapModel.Get(map_id.ToString()).isOpen)
		{
			MapModel map = MapModel.GetHighestMainMapModel();
			if(map == null)
			{
				Utils.LogWarning("没有开启的地图");
				return;
			}
			map_id = map.config_id;
		}
		// Map info is requested first; the view switch and all mode setup happen in its callback.
		QuestRequest.GetMapInfo(map_id, () =>
		{
			QuestView.Navigation.SwitchView<QuestView>(ret => 
            {
                var ins = ret as QuestView;
                ins.FromJump = fromJump;
                MapType type = (MapType)ConfigModel<MapConfig>.Get(map_id).map_type;
                // Main and explore maps record both the shared and the per-type last id and swap
                // which mode component is entered; activity maps record only their own id.
                if (type == MapType.Main)
                {
                    QuestViewHelper.last_map_id = map_id;
                    QuestViewMain.last_map_id = map_id;
                    ins.GetComponent<QuestViewMain>().OnEnter();
                    ins.GetComponent<QuestViewExplore>().OnExit();
                }
                else if (type == MapType.Explore)
                {
                    QuestViewHelper.last_map_id = map_id;
                    QuestViewExplore.last_map_id = map_id;
                    ins.GetComponent<QuestViewMain>().OnExit();
                    ins.GetComponent<QuestViewExplore>().OnEnter();
                    if (map_id == 4001 && !fromJump)
                    {
                        BubbleAVGView.CheckAndOpen(ConfigModel<GuideConfig>.Get(300900));
                    }
                }
                else if (type == MapType.Activity)
                {
                    QuestViewActivity.last_map_id = map_id;
                    ins.GetComponent<QuestViewMain>().OnExit();
                    ins.GetComponent<QuestViewExplore>().OnExit();
                    ins.GetComponent<QuestViewActivity>().OnEnter();
                }

                // With an explore id, that point becomes current before boss data is fetched and
                // the event list opens; openAutoQuest then calls OnJump on that list.
                if (explore_id > 0)
                {
                    MapExploreModel.CurrentShowingPoint = MapExploreModel.Get(explore_id);
                    MultyBossRequest.GetMyBoss(() =>
                    {
                        Navigation.OpenViewAsync<MapEventListView>(true, ret2 =>
                        {
                            var mapView = ret2 as MapEventListView;
                            mapView.FromJump = fromJump;
                            if (openAutoQuest)
                            {
                                mapView.OnJump();
                            }
                        });
                    });
                }
                // The callback runs right after the switch, not from the end of the event-list
                // chain above.
                if (callback != null) callback();
            });
		});
	}

    public void ChangeMap()
    {
        QuestView.Navigation.OpenViewAsync<MapView>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PlayerModel.IsLevelUp = false;
    }

    public void JumpMap()
    {
        OpenView(MapEventModel.latest_next_event.Config.map_id);
    }

    public void JumpMapPoint(JumpUnit unit)
    {
        // A null or empty jump unit does nothing; otherwise its first value is taken as the
        // explore id.
        if (unit == null || unit.values == null || unit.values.Count == 0)
            return;
        int explore_id = unit.values[0].ToInt();
        OnClickPoint(explore_id);
    }

    public void OnClickPoint(int explore_id)
    {

        // A point outside its configured time condition shows a message and opens nothing.
        if (!GameTimeTool.ConditionTime(ConfigModel<MapExploreConfig>.Get(explore_id)))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11600012));
            return;
        }
        // The current point is set before boss data is requested, because the event list opens
        // only from that request's callback.
        MapExploreModel.CurrentShowingPoint = MapExploreModel.Get(explore_id);
        MultyBossRequest.GetMyBoss(() =>
        {
            QuestView.Navigation.OpenViewAsync<MapEventListView>();
        });
    }

    public void SetMapEventNum(object o)
    {
    }

    public void SetMapEventCount(object o)
    {
    }
    
    public void SetMapSearch(object o)
    {
    }

    public void SetUserLv(object o)
    {
    }
    
    public void SetMap(object o)
    {
    }

    public void SetMapExplore(object o)
    {
        
    }

    public void SetMapEvent(object o)
    {
    }

    private void Error_Quest_QuestBegin()
    {
        QuestView.Navigation.OpenViewAsync<TrumpListView>();
    }

	public void OnClickAutos()
	{
		Navigation.OpenViewAsync<AutoQuestListView>(false, ret=> 
		{
			MapType type = (MapType)_map.Config.map_type;
			(ret as AutoQuestListView).SetMapType(type);
		});
	}

	public void OnLeftClick()
	{
        if(_map.PreMapModel != null)
        {
            OpenView(_map.PreMapModel.config_id);
        }
	}

	public void OnRightClick()
	{
        if (_map.NextMapModel != null)
        {
            OpenView(_map.NextMapModel.config_id);
        }
    }

	public void __Quest_AutoQuest()
	{
        RefreshUI();
	}

	public void AutoQuestTips(int explore_id)
	{
		// No auto quest on this point shows a message; once server time reaches endtime (1000 >=
		// 1000 counts) the finish request is sent; otherwise the progress view opens.
		if(!AutoQuestModel.AutoQuestDict.ContainsKey(explore_id))
		{
			TextChangedView.AddChangedAndShow(TextConfig.Tr(10200054));
		}
		else if (GameTimeTool.ServerTime() >= AutoQuestModel.AutoQuestDict[explore_id].endtime)
		{
			QuestRequest.FinishAutoQuest();
		}
		else
		{
			Navigation.OpenViewAsync<AutoQuestOverView>(false);
		}
	}
	
	public void __Quest_CancelAutoQuest()
    {
        RefreshUI();
    }

	public void __Quest_SkipAutoQuest()
    {
        RefreshUI();
    }

    public void __Quest_FinishAutoQuest()
    {
		RefreshUI();
		AlertHelper.OpenAutoQuestReward();
    }

    public void OnClickMysteryShop()
    {
        MysteryShopData shopData = ModelMgr.GetInstance().GetModel<MysteryShopData>();
        if (shopData.IsOpen)
        {
            MysteryShopRequest.GetItemList(() => Navigation.OpenViewAsync<MysteryShopView>());
        }
    }
    public void OnActivityTaskClick()
    {
        if (mActivityID == -1 || mActivityID < 0)
        {
            return;
        }
        // Each click resets the mission tab data and requests the list again, and the task view
        // for mActivityID opens from its callback.
        ModelMgr.GetInstance().GetModel<MissionTabDataModel>().Initialization();
        MissionRequest.GetTaskTabList(mActivityID, true, GetActTaskCallBack);
    }
    public void GetActTaskCallBack()
    {
        Navigation.OpenViewAsync<ActivityTaskMainView>(false, ret => (ret as ActivityTaskMainView).CreateTabControl(mActivityID));
    }
    private void UpdateMysteryShopBtn()
    {
        MysteryShopData shopData = ModelMgr.GetInstance().GetModel<MysteryShopData>();
        mysteryShopBtn.gameObject.SetActiveEx(shopData.IsOpen);
    }

    private void __mystery_Close()
    {
        UpdateMysteryShopBtn();
    }

    public void OnClickEncounter()
    {
        QuestView.Navigation.OpenViewAsync<EncounterBattleEnterView>(false);
    }

    /// <summary>
    /// 打开每日活动
    /// </summary>
    private void UpdateDailyActivityUI()
    {
        var dailyActivityData = ModelMgr.GetInstance().GetModel<DailyActivityData>();
        var list = dailyActivityData.GetDailyActivities(DailyActivityData.ActivityType.Map);
        // Hidden when there are no map daily activities; SetModel still receives the list.
        DailyActivityUI.SetActiveEx(list.Count > 0);
        DailyActivityUI.SetModel(list);
    }

    /// <summary>
    /// 打开运营活动
    /// </summary>
    private void UpdateOperateUI()
    {
        var cfgs = ActivityBannerConfig.GetValidConfigs();
        // Banners with a jump unit are dropped, walking backwards so RemoveAt keeps the earlier
        // indexes valid.
        for (int i = cfgs.Count - 1; i >= 0; i--)
        {
            if (cfgs[i].Jump.Unit != null)
            {
                cfgs.RemoveAt(i);
            }
        }
        // On activity maps the banner for the current map's activity is hidden too; currAct is
        // looked up again when it is unset or belongs to another map.
        if (cfgs.Count > 0 && _map.Config.map_type == (int)MapType.Activity)
        {
            if (mOperateActivityData.currAct == null || mOperateActivityData.currAct.map_id != _map.Config.map_id)
            {
                var actList = mOperateActivityData.GetActivitiesByType(OperateActivityData.ActType.Quest);
                mOperateActivityData.currAct = actList.Find(m => m.map_id == _map.Config.map_id);
            }
            if (mOperateActivityData.currAct != null)
            {
                var cfg = cfgs.Find(item => item.event_id == mOperateActivityData.currAct.act_id);
                cfgs.Remove(cfg);
            }
        }
        OperateActivityUI.SetActiveEx(cfgs.Count > 0);
        OperateActivityUI.SetConfig(cfgs, OperateActivityPage.OpenFrom.FromQuest);
    }
}
