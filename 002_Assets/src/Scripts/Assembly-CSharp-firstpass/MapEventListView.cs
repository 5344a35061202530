/*
 * Holds several Unity UI classes for map exploration and quest setup. MapEventListView shows one
 * explore point: it reads the point's main and free events, switches panels by map type and
 * finished state, runs an auto-quest countdown, and serves as the table data source for the
 * free-event list. RefreshUI re-reads MapExploreModel.CurrentShowingPoint, so arrow navigation and
 * the auto-quest handlers all redraw through it. QuestHelperView keeps only the helpers from
 * QuestRequest.Helpers that own a trump for the selected element. On a tap it stores that helper
 * and the element on QuestRequest and starts the battle, with QuestHelperItem drawing each row.
 * QuestTeamCell fills a fixed row of role icons from a team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using DG.Tweening;

/// <summary>
/// The view is its own table data source, so the count, size, update and click callbacks below read
/// _freeEvents, which SetExplorePoint must fill before Grid reloads.
/// </summary>
public class MapEventListView : ViewController, ITableViewDataSource
{
    public bool FromJump;   //从跳转打开
    public VELDEBEXButton LeftArrow;
    public VELDEBEXButton RightArrow;
    public UIText QuestPointName;
    public VListController Grid;
    public MapEventCell MainCell;
    public GameObject Bg;
    public Transform Events;

    public GameObject RightRoot;

    public GameObject AutoQuestRoot;
    public GameObject QuestRoot;
    public GameObject NoRole;
    public GameObject HaveRole;
    public GameObject Btn1;
    public GameObject Btn2;

    public GameObject Main;
    public GameObject Other;

    public UIText haveCountText;
    public UIText countText;
    public UIText haveCount;
    public UIText count;
    public UIImage RoleIcon;
    public RectTransform ProgressRect;
    public CoolDown AutoQuestTimeDown;

    public UIText FreeEventTitle;

    /// <summary>
    /// The point being shown. SetExplorePoint sets it, OnJump also sets it directly, and the click
    /// and countdown handlers read it.
    /// </summary>
    MapExploreModel _model;
    /// <summary>
    /// Every point on the same map, searched by Config.index to find the left and right neighbours.
    /// </summary>
    List<MapExploreModel> _allPoints;
    /// <summary>
    /// Free events sorted by ascending event_id; the table callbacks index it by cell.Index.
    /// </summary>
    List<MapEventConfig> _freeEvents;
    /// <summary>
    /// Null once the point is finished, which also hides MainCell.
    /// </summary>
    MapEventConfig _mainEvent;


    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }
    public override AidViewType MyAidType { get { return AidViewType.Top; } }
    public override string ViewNameStr { get { return "#$406c08$#"; } }

    /// <summary>
    /// Map id whose animated background was last applied. It starts at 0, so the first point with a
    /// nonzero map_id loads the background, and later points on the same map skip reloading it.
    /// </summary>
    int _mapId;
    /// <summary>
    /// The order matters: SetExplorePoint fills _freeEvents before Grid.Reload asks for the cell
    /// count and cell contents.
    /// </summary>
    public override void RefreshUI()
    {
        base.RefreshUI();
        SetExplorePoint(MapExploreModel.CurrentShowingPoint);

        Grid.Reload();
        MainCell.tableViewController = Grid;
        UpdateDailyActivityUI();
    }

    public DailyActivityPage DailyActivityUI;
    public GameObject mainEventObj;
    public GameObject freeEventListObj;
    public UIImage actIconLeft;
    public UIImage actIconRight;
    public UIText autoQuestTip;

    /// <summary>
    /// Binds the view to one point and sets every panel from its config and progress; it can be
    /// called again on the same view for another point.
    /// </summary>
    public void SetExplorePoint(MapExploreModel model)
    {
        _model = model;
        _allPoints = UserModel<MapModel, MapConfig>.Get(_model.Config.map_id).Points;
        SetArrowEnable();
        FreeEventTitle.text = "#$a9696ad2$#";
        QuestPointName.text = _model.Config.explore_tag + "  " + _model.Config.explore_name;

        _freeEvents = _model.Config.GetFreeEvents();
        // Ascending event_id gives the table a fixed order, so cell.Index maps to the same event
        // on every reload.
        _freeEvents.Sort((a, b) => { return (a.event_id - b.event_id); });

        if (_model.IsFinished())
        {
            _mainEvent = null;
        }
        else
        {
            _mainEvent = _model.MainEvent.Config;
        }
        if (_mainEvent == null)
        {
            MainCell.gameObject.SetActiveEx(false);
        }
        else
        {

            MainCell.gameObject.SetActiveEx(true);
            // Index -1 marks the main-event cell; OnCellClick and OnCellLongTouch check for -1 to
            // use _mainEvent instead of _freeEvents.
            MainCell.Index = -1;
            MainCell.SetMapEvent(_mainEvent);
        }
        //普通活动界面，每日挑战界面
        Main.SetActiveEx(true);
        Other.SetActiveEx(false);
        // map_type 1 hides the normal panel. If times_refresh_type is also 1, the daily-challenge
        // counter panel shows instead; if not, both Main and Other stay hidden.
        if (_model.Config.GetMap().map_type == 1)
        {
            Main.SetActiveEx(false);
            if (_model.Config.times_refresh_type == 1)
            {
                Other.SetActiveEx(true);

                haveCountText.text = TextConfig.Tr(10102018);
                countText.text = TextConfig.Tr(10102019);

                haveCount.text = _model.total_count.ToString();
                // The remaining count is total_count minus finished explores. For example, a total
                // of 5 with 2 finished shows 3.
                count.text = (_model.total_count - _model.GetExplorFinishCount()).ToString();
                //根据每日挑战的类型文案是每日挑战
                FreeEventTitle.text = "#$a96180d3$#";
            }
        }




        if (_model.Config.map_id != _mapId)
        {
            _mapId = _model.Config.map_id;
            _model.Config.GetMap().SetAnimBg(Bg);
        }

        // Marks up to four event slots under Events. Explored slots show Clear, the first
        // unexplored slot shows NvzhuQ and Top, and later unexplored slots show none of the three.
        // Example: explored, explored, open, open gives Clear, Clear, current, blank. GetChild
        // runs before the count check, so Events needs at least four children.
        List<MapEventConfig> mainEvent = _model.Config.GetMainEvents();
        int temp = -1;
        for (int i = 0; i < 4; i++)
        {
            Transform child = Events.GetChild(i);
            if (i >= mainEvent.Count)
            {
                continue;
            }

            MapEventConfig cfg = mainEvent[i];
            MapEventModel eventModel = UserModel<MapEventModel, MapEventConfig>.Get(cfg.event_id.ToString());
            if (eventModel.isExplored)
            {
                child.Find("Clear").gameObject.SetActiveEx(true);
                child.Find("NvzhuQ").gameObject.SetActiveEx(false);
                child.Find("Top").gameObject.SetActiveEx(false);
            }
            else if (temp < 0)
            {
                temp = i;
                child.Find("Clear").gameObject.SetActiveEx(false);
                child.Find("NvzhuQ").gameObject.SetActiveEx(true);
                child.Find("Top").gameObject.SetActiveEx(true);
            }
            else
            {
                child.Find("Clear").gameObject.SetActiveEx(false);
                child.Find("NvzhuQ").gameObject.SetActiveEx(false);
                child.Find("Top").gameObject.SetActiveEx(false);
            }
        }

        // Once the main line is done, autoquest_type picks the left-side content. Type 1 shows the
        // auto-quest panel, types 2 and 4 show the boss picture named by story_event_pic, types 3
        // and 5 hide both, and any other value leaves them as they were.
        if (_model.IsFinished())
        {
            switch (_model.Config.autoquest_type)
            {
                case 1:
                    ShowMainEventObject();
                    break;
                case 2:
                    actIconLeft.SetActiveEx(true);
                    mainEventObj.SetActiveEx(false);
                    UIImage img = actIconLeft.transform.GetChild(0).GetComponent<UIImage>();
                    img.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageBossPath + _model.Config.story_event_pic);
                    break;
                case 3:
                    actIconLeft.SetActiveEx(false);
                    mainEventObj.SetActiveEx(false);
                    break;
                case 4:
                    actIconLeft.SetActiveEx(true);
                    mainEventObj.SetActiveEx(false);
                    img = actIconLeft.transform.GetChild(0).GetComponent<UIImage>();
                    img.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageBossPath + _model.Config.story_event_pic);
                    break;
                case 5:
                    actIconLeft.SetActiveEx(false);
                    mainEventObj.SetActiveEx(false);
                    break;
                default:
                    break;

            }

            // A finished point swaps the quest panel for the auto-quest panel; the else branch
            // restores the quest panel and main event.
            AutoQuestRoot.SetActiveEx(true);
            QuestRoot.SetActiveEx(false);
        }
        else
        {
            actIconLeft.SetActiveEx(false);
            mainEventObj.SetActiveEx(true);
            AutoQuestRoot.SetActiveEx(false);
            QuestRoot.SetActiveEx(true);
        }
        // With no free events the right-side list is hidden and the background shows a Live2D
        // figure: the point's enemy if enemy_info_id is positive, otherwise the player's helper
        // role.
        if (_freeEvents.Count < 1)
        {
            RightRoot.SetActiveEx(false);

            if (_model.Config.enemy_info_id > 0)
            {
                Navigation.Bg.SetLive2d(ConfigModel<EnemyInfoConfig>.Get(_model.Config.enemy_info_id), 310, false);
            }
            else
            {
                RoleModel roleModel = UserModel<RoleModel, RoleConfig>.Get(PlayerModel.helper_id);
                Navigation.Bg.SetLive2d(roleModel.skin, roleModel.star, 310, false);
            }

        }
        else
        {
            RightRoot.SetActiveEx(true);
        }
    }

    /// <summary>
    /// Shows the running auto quest for this point, with its role icon and countdown, when one
    /// exists. Otherwise it shows a tip: a fixed text when the entry condition passes, or the
    /// condition's description when it does not.
    /// </summary>
    private void ShowMainEventObject()
    {
        actIconLeft.SetActiveEx(false);
        mainEventObj.SetActiveEx(true);
        if (AutoQuestModel.AutoQuestDict.ContainsKey(_model.config_id))
        {
            HaveRole.SetActiveEx(true);
            NoRole.SetActiveEx(false);

            AutoQuestModel autoQuest = AutoQuestModel.AutoQuestDict[_model.config_id];

            // Subtracting ServerTimeOffset moves the server end time onto the clock CoolDown
            // counts against.
            AutoQuestTimeDown.EndTime = autoQuest.endtime - GameTimeTool.ServerTimeOffset;

            Btn1.SetActiveEx(false);
            Btn2.SetActiveEx(true);

            RoleIcon.spriteInfo = UserModel<RoleModel, RoleConfig>.Get(autoQuest.role_id).GetIcon();
            RoleIcon.SetNativeSize();
        }
        else
        {
            HaveRole.SetActiveEx(false);
            NoRole.SetActiveEx(true);
            if (_model.Config.ConditionExplore.CanEnter())
            {
                autoQuestTip.text = "#$d323a272$#";
            }
            else
            {
                autoQuestTip.text = _model.Config.ConditionExplore.GetConditionDes();
            }
        }
    }

    /// <summary>
    /// Linear search for the point whose Config.index equals index; returns null when no point has
    /// that index, for example past either end of the map.
    /// </summary>
    MapExploreModel GetPoint(int index , bool isNext)
    {
        foreach (MapExploreModel item in _allPoints)
        {
            if (item.Config.index == index)
            {
                return item;
            }
        }
        return null;
    }

    void SetArrowEnable()
    {
        MapExploreModel left = GetPoint(_model.Config.index - 1,false);
        MapExploreModel right = GetPoint(_model.Config.index + 1, true);

        // Each arrow shows only when its neighbour exists and is open.
        LeftArrow.SetActiveEx(left != null && left.isOpen);

        RightArrow.SetActiveEx(right != null && right.isOpen);
    }

    /// <summary>
    /// Sets the neighbour as CurrentShowingPoint, refetches the player's bosses, and redraws only
    /// when that request calls back. If ConditionTime fails for the current point's config, a
    /// message shows and the point does not change.
    /// </summary>
    public void OnArrowClick(bool isLeft)
    {
        MapExploreModel nextModel;
        if (isLeft)
        {
            nextModel = GetPoint(_model.Config.index - 1, false);
        }
        else
        {
            nextModel = GetPoint(_model.Config.index + 1, true);
        }

        if (!GameTimeTool.ConditionTime(ConfigModel<MapExploreConfig>.Get(_model.config_id)))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11600012));
            return;
        }

        MapExploreModel.CurrentShowingPoint = nextModel;

        MultyBossRequest.GetMyBoss(() =>
        {
            RefreshUI();
        });
    }

    /// <summary>
    /// Countdown tick. If the auto quest is gone, it switches to the no-role panel; otherwise it
    /// sets the progress bar width.
    /// </summary>
    public void OnTimeDownUpdate(CoolDown cd, int v)
    {
        if (!AutoQuestModel.AutoQuestDict.ContainsKey(_model.config_id))
        {
            HaveRole.SetActiveEx(false);
            NoRole.SetActiveEx(true);
            return;
        }

        AutoQuestModel autoQuest = AutoQuestModel.AutoQuestDict[_model.config_id];

        // Progress is 1 minus remaining time over cd. For example, cd 600 with 150 seconds left
        // gives 1 - 0.25 = 0.75. The 1.0f makes this a float division, since an int division would
        // give only 0 or 1.
        float v1 = 1 - (autoQuest.endtime - GameTimeTool.ServerTime()) * 1.0f / autoQuest.cd;

        v1 = Mathf.Clamp01(v1);
        // Widening anchorMax.x from 0 to 1 fills the bar left to right.
        this.ProgressRect.anchorMax = new Vector2(v1, 1);
    }

    /// <summary>
    /// When the countdown ends, Btn1 replaces Btn2.
    /// </summary>
    public void OnTimeDownOver()
    {
        Btn1.SetActiveEx(true);
        Btn2.SetActiveEx(false);

    }

    /// <summary>
    /// If the auto quest's end time has passed, it asks to finish the quest using the quest's own
    /// explore_id. Otherwise it opens the auto-quest overview for this point. It does nothing when
    /// no auto quest exists.
    /// </summary>
    public void OnLookAutoQuestClick()
    {
        if (!AutoQuestModel.AutoQuestDict.ContainsKey(_model.config_id))
        {
            return;
        }
        AutoQuestModel autoQuest = AutoQuestModel.AutoQuestDict[_model.config_id];
        if (autoQuest.endtime <= GameTimeTool.ServerTime())
        {
            QuestRequest.explore_id = autoQuest.explore_id;
            QuestRequest.FinishAutoQuest();
        }
        else
        {
            ViewController.Navigation.OpenViewAsync<AutoQuestOverView>
                                (false, (ret) =>
                                {
                                    AutoQuestOverView view = ret as AutoQuestOverView;
                                    view.SetQuestInfo(_model.config_id);
                                });
        }

    }

    /// <summary>
    /// Finishes the auto quest using the shown point's config_id as explore_id.
    /// </summary>
    public void OnFinishedAutoQuestClick()
    {
        QuestRequest.explore_id = _model.config_id;
        QuestRequest.FinishAutoQuest();
    }

    #region 自动任务后，显示的事件列表
    /// <summary>
    /// Returns 0 until SetExplorePoint has filled _freeEvents, so an early reload yields an empty
    /// list.
    /// </summary>
    public int OnCellCountGet(TableViewController table)
    {
        if (_freeEvents == null)
        {
            return 0;
        }
        return _freeEvents.Count;
    }

    public UnityEngine.Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every cell is a fixed 540 by 150.
        return new Vector2(540, 150);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MapEventCell).SetMapEvent(_freeEvents[cell.Index]);
    }

    /// <summary>
    /// The jump entry takes the point straight from CurrentShowingPoint without SetExplorePoint,
    /// then runs the same checks as the button.
    /// </summary>
    public void OnJump()
    {
        _model = MapExploreModel.CurrentShowingPoint;
        OnAutoQuestClick();
    }

    /// <summary>
    /// Checks in order: the auto-quest cap, an unfinished main line, then the entry condition. Only
    /// when all pass is explore_id stored on QuestRequest and the setup view opened.
    /// </summary>
    public void OnAutoQuestClick()
    {
        if (AutoQuestModel.CheckQuestMax())
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(11600001));
            return;
        }

        if (!_model.IsFinished())
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200055));//当前地块主线未完成
            return;
        }

        if (_model.Config.ConditionExplore.CanEnter())
        {
            QuestRequest.explore_id = _model.config_id;
            Navigation.OpenViewAsync<AutoQuestNewView>(false, null);
        }
        else
        {
            TextChangedView.AddChangedAndShow(_model.Config.ConditionExplore.GetConditionDes());
        }
    }

    /// <summary>
    /// Cells whose lock overlay is visible ignore taps. Multi-boss events are checked first, then
    /// daily-challenge maps, then the main cell at index -1, and anything else opens team choice
    /// for that free event.
    /// </summary>
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        MapEventCell mapCell = cell as MapEventCell;
        if (mapCell.LockText.transform.parent.gameObject.activeSelf)
        {
            return;
        }

        // The Index >= 0 test keeps the main cell (-1) from indexing _freeEvents.
        if (cell.Index >= 0 && _freeEvents[cell.Index].event_type == (int)EventType.Multiple_Boss)
        {
            MapEventConfig confi = _freeEvents[cell.Index];
            // A multi-boss event is blocked only while the player's own boss for it exists and is
            // unfinished; otherwise the entry view opens.
            if (MultyBossUser.MyBossDic.ContainsKey(confi.event_id))
            {
                MultyBossModel model = MultyBossUser.MyBossDic[confi.event_id];
                if (!model.IsFinished)
                {
                    //Boss正在战斗中,赶快参战吧
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(10200083));
                    return;
                }
            }

            //打开聊天室
            ViewController.Navigation.OpenViewAsync<MultyBossEntryView>
                (false, (ret) =>
                {
                    MultyBossEntryView view = ret as MultyBossEntryView;
                    // The callback reads _freeEvents when the view finishes opening, so it sees
                    // the list as it is at that moment.
                    view.SetConfig(_freeEvents[cell.Index]);
                });

            return;
        }
        else if (_model.Config.GetMap().map_type == 1 && _model.Config.times_refresh_type == 1)
        {
            //每日挑战
            ViewController.Navigation.OpenViewAsync<DailyBossView>
            (false, (ret) =>
            {
                DailyBossView view = ret as DailyBossView;
                view.SetModel(_model, UserModel<MapEventModel, MapEventConfig>.Get(_freeEvents[cell.Index].event_id.ToString()));
            });
        }
        else if (cell.Index == -1)
        {
            TeamChooseView.OpenWithQuest(_mainEvent);
        }
        else
        {
            TeamChooseView.OpenWithQuest(_freeEvents[cell.Index]);
        }
    }

    /// <summary>
    /// A long press opens the info view for the main event (index -1) or for the pressed free
    /// event.
    /// </summary>
    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        if (cell.Index == -1)
        {
            ViewController.Navigation.OpenViewAsync<MapEventInfoView>
                    (false, (ret) =>
                    {
                        MapEventInfoView view = ret as MapEventInfoView;
                        view.SetConfig(_mainEvent);
                    });
        }
        else
        {
            List<MapEventConfig> mainEventList = _model.Config.GetFreeEvents();

            ViewController.Navigation.OpenViewAsync<MapEventInfoView>
                    (false, (ret) =>
                    {
                        MapEventInfoView view = ret as MapEventInfoView;
                        view.SetConfig(_freeEvents[cell.Index]);
                    });
        }
    }
    #endregion
    #region autoquest
    public void CancelAuto()
    {
        QuestRequest.CancelAutoQuest();
    }
    /// <summary>
    /// The two __Quest_ handlers redraw the whole view, so panels, buttons and countdown reflect
    /// the new auto-quest state; the finish handler also opens the reward alert.
    /// </summary>
    public void __Quest_CancelAutoQuest()
    {
        RefreshUI();
    }

    public void __Quest_FinishAutoQuest()
    {
        RefreshUI();
        AlertHelper.OpenAutoQuestReward();
    }

    #endregion

    /// <summary>
    /// 更新活动信息
    /// </summary>
    private void UpdateDailyActivityUI()
    {
        //更新活动
        DailyActivityData dailyActivityData = ModelMgr.GetInstance().GetModel<DailyActivityData>();
        // The activity panel shows only when map activities exist, but SetModel is called even
        // with an empty list.
        List<DailyActivityModel> models = dailyActivityData.GetDailyActivities(DailyActivityData.ActivityType.Map);
        DailyActivityUI.gameObject.SetActiveEx(models.Count > 0);
        DailyActivityUI.SetModel(models);
    }
}

/// <summary>
/// One helper row: the helper's trump for the chosen element, name, level, and the friendship
/// reward for its relation type.
/// </summary>
public class QuestHelperItem : TableViewCell
{
    public UIImage Frame;
    public UIImage Icon;
    public UIImage Elment;
    public UIImage[] stars;
    public UIText HP;
    public UIText ATK;
    public UIText Soul;
    public UIImage FriendTag;
    public UIText HelperInfo;
    public UIText HelperInfo2;
    public UIText HelperName;
    public UIText Level;
    public UIText LoginTime;
    public UIText Reward;

    public void SetBattleHelper(QuestEventHelper helper, int element)
    {
        // A helper without a trump for this element still gets a row, with a hidden icon.
        if (helper.user_trump.ContainsKey(element))
        {
            SetTrumpInfo(helper.user_trump[element], helper.friendType);
        }
        else
        {
            SetTrumpInfo(null, helper.friendType);
        }
        HelperName.text = helper.nickname;
        Level.text = TextConfig.Tr(10000005) + helper.level;
        // The reward comes from the Friendly array indexed by the FriendRelation integer, so the
        // array order must follow that enum.
        int num = ConfigModel<GameConfigConfig>.User.Friendly[(int)helper.friendType];
        Reward.text = num.ToString();
    }

    /// <summary>
    /// A null model hides the icon and clears the skill text. With a model, the sub-skill text
    /// shows only for All or Follow relations; other relations get a fixed translated text.
    /// </summary>
    void SetTrumpInfo(TrumpModel model, FriendRelation friendType)
    {
        if (model == null)
        {
            Icon.enabled = false;
            HelperInfo2.text = string.Empty;

        }
        else
        {
            Icon.enabled = true;
            Icon.spriteInfo = model.Config.GetIcon();
            Icon.SetNativeSize();
            if (friendType == FriendRelation.All || friendType == FriendRelation.Follow)
            {
                HelperInfo2.text = model.Config.sub_skill_remark;
            }
            else
            {
                HelperInfo2.text = TextConfig.Tr(11600003);
            }
        }
    }

}

/// <summary>
/// Helper picker dialog; _element decides both the filter and the element sent to battle.
/// </summary>
public class QuestHelperView : ViewController, ITableViewDataSource
{
    public ImageToggleGroup Group;
    public TableViewController Grid;

    public Transform AniTrans;

    int _teamid;
    Color UnSelectColor = new Color32(156, 156, 156, 255);

    /// <summary>
    /// Element ids start at 1 while toggle indices start at 0, hence the -1 in SetTeam and the +1
    /// in OnSelectElement.
    /// </summary>
    int _element = 1;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public override void RefreshUI()
    {
        base.RefreshUI();
        ResetData();
        Grid.Reload();
    }

    List<QuestEventHelper> m_Helpers = new List<QuestEventHelper>(10);
    /// <summary>
    /// Rebuilds the list in place, keeping only helpers that own a trump for _element.
    /// </summary>
    void ResetData()
    {
        m_Helpers.Clear();
        foreach (QuestEventHelper helper in QuestRequest.Helpers)
        {
            if (helper.user_trump.ContainsKey(_element))
            {
                m_Helpers.Add(helper);
            }
        }
    }

    /// <summary>
    /// The element comes from the team's first trump, or FIRE when the team has none, and that
    /// element's toggle is selected.
    /// </summary>
    public void SetTeam(int teamid)
    {
        _teamid = teamid;
        TeamModel team = TeamModel.GetTeam(teamid);
        TrumpModel trump = team.teamTrumps.Count > 0 ? team.teamTrumps[0] : null;
        if (trump == null)
        {
            _element = (int)ELEMENT_TYPE.FIRE;
        }
        else
        {
            _element = trump.Config.element;
        }
        Group.ChangeState(_element - 1);
    }

    /// <summary>
    /// The chosen helper and the current element are stored on QuestRequest before the battle start
    /// is requested, with no callback.
    /// </summary>
    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        QuestRequest.Helper = m_Helpers[cell.Index];
        QuestRequest.elememt = _element;
        QuestRequest.EventBattleStart(null);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Helpers.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {

    }

    public UnityEngine.Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return new Vector2(708, 170);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as QuestHelperItem).SetBattleHelper(m_Helpers[cell.Index], _element);
    }

    /// <summary>
    /// Toggle index 0 becomes element 1, and RefreshUI filters the list again for it.
    /// </summary>
    public void OnSelectElement(int element)
    {
        _element = element + 1;
        RefreshUI();
    }

    public void OnViewOpenBegan()
    {
        // Opening pop: scales to 1.1 over 0.1 s, then back to 1 over 0.08 s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(delegate { AniTrans.DOScale(Vector3.one, 0.08f); });
    }

    public void OnViewOpenEnded()
    {

    }

    public void OnViewCloseBegan()
    {
    }

    public void OnViewCloseEnded()
    {
    }
}

public class QuestTeamCell : PageViewCell
{
    public TeamRoleIcon[] RoleIcons;
    public int Index;

    /// <summary>
    /// Fills icons in order from the team's roles; slots past the role count get a null role, and
    /// their active state is not changed here.
    /// </summary>
    public void SetQuestTeam(TeamModel team)
    {
        int roleCount = team.teamRoles.Count;
        for (int i = 0, iMax = RoleIcons.Length; i < iMax; i++)
        {
            if (roleCount > i)
            {
                RoleIcons[i].gameObject.SetActiveEx(true);
                RoleIcons[i].SetTeamRole(team.teamRoles[i], TeamShowState.Detail);
            }
            else
            {
                RoleIcons[i].SetTeamRole(null, TeamShowState.Detail);
            }
        }
        // team_id starts at 1, so team 1 maps to page index 0.
        Index = team.team_id - 1;
    }

    public void OnClickPage()
    {

    }
}
