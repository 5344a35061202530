/*
 * Rebuilds the main scene's view stack after a scene switch, based on where the player came from.
 * OnStart reads the shared SwitchState, resets it to Normal and opens the matching views through
 * nested asynchronous callbacks. Each callback starts only after the previous view or server
 * request finishes, and OnStartFinished is called at the end of the chain. Unrecognised states
 * fall back to HomeView. SwitchToMain reaches this scene either by switching views inside an
 * existing MainScene or by loading the scene.
 */
using System;
using System.Linq;
using UnityEngine;

public class MainScene : NavigateController
{
    /// <summary>
    /// Queues RoleGetView through ViewSequence only when newly added role models are pending and no
    /// lottery is running, so the popup is held back while a lottery is in progress.
    /// </summary>
    public void __RoleModelAdd()
    {
        if (RoleModel.modelsAdd.Count > 0 && !LotteryRequest.isLottery)
        {
            ViewSequence.I.AddView<RoleGetView>(ViewHideType.None, null, null, true);
        }
    }

    /// <summary>
    /// Builds the shared common views as soon as the base awake work completes.
    /// </summary>
    protected override void OnAwakeFinished()
    {
        CreateCommonViews();
    }

    protected override void OnStart()
    {
        // Each non-default case sets SwitchState back to Normal before opening anything, so a
        // later start of this scene takes the default HomeView path unless another switch sets the
        // state again.
        switch (SwitchState)
        {
            case SceneSwitchState.MainToLottery:
                {
                    SwitchState = SceneSwitchState.Normal;
                    // Restores the lottery flow as three nested opens: select view with Live2D
                    // enabled, then main view set to the static LotteryMainView.Index, then the
                    // result view. The nesting keeps that order.
                    this.OpenViewAsync<LotterySelectView>(true, (ret) =>
                    {
                        var view = ret as LotterySelectView;
                        view.SetLive2D(true);
                        this.OpenViewAsync<LotteryMainView>(true, (ret2) =>
                        {
                            LotteryMainView mainView = ret2 as LotteryMainView;
                            mainView.SetModel(LotteryMainView.Index);
                            this.OpenViewAsync<LotteryResultView>(true, (ret3) =>
                            {
                                OnStartFinished();
                            });
                        });
                    });
                    break;
                }
            case SceneSwitchState.SpecialStoryToAvg:
                {
                    SwitchState = SceneSwitchState.Normal;
                    this.OpenViewAsync<StoryView>(true, (ret) =>
                    {
                        var view = ret as StoryView;
                        // The special-story and normal-story cases differ only in this Index value
                        // (1 here, 0 below). Both load the role model of StoryRequest.CurrentAVG.
                        view.Index = 1;
                        view.SetModel(StoryRequest.CurrentAVG.GetRoleModel());
                        OnStartFinished();
                    });
                    break;
                }
            case SceneSwitchState.NormalStoryToAvg:
                {
                    SwitchState = SceneSwitchState.Normal;
                    this.OpenViewAsync<StoryView>(true, (ret) =>
                    {
                        var view = ret as StoryView;
                        view.Index = 0;
                        view.SetModel(StoryRequest.CurrentAVG.GetRoleModel());
                        OnStartFinished();
                    });
                    break;
                }
            case SceneSwitchState.ActivityStoryToAvg:
                {
                    SwitchState = SceneSwitchState.Normal;
                    this.OpenViewAsync<RolesStoryView>(true, (ret) =>
                    {
                        var view = ret as RolesStoryView;
                        view.OnChangeTag(StoryTag.ActivityStory);
                        // Passing true lets GetComponentInChildren also find an inactive
                        // ActivityStoryPage, so the sub page can be opened while the page is still
                        // hidden.
                        var page = view.GetComponentInChildren<ActivityStoryPage>(true);
                        page.OpenSub(ActivityStorySubPage.s_mainModel);
                        OnStartFinished();
                    });
                    break;
                }
            case SceneSwitchState.StoryListToAvg:
                {
                    SwitchState = SceneSwitchState.Normal;
                    this.OpenViewAsync<RolesStoryView>(true, (ret) =>
                    {
                        OnStartFinished();
                    });
                    break;
                }
            case SceneSwitchState.BattleToAvgToQuest:
                {
                    SwitchState = SceneSwitchState.Normal;
                    // The map info for the last map is requested before QuestView opens, so the
                    // view is initialised with data already loaded.
                    QuestRequest.GetMapInfo(MapEventModel.last_map_id, () =>
                    {
                        this.OpenViewAsync<QuestView>(true, (ret) =>
                        {
                            var v1 = ret as QuestView;
                            // Whether an encounter has a new trigger is read before the quest view
                            // is initialised and is captured for the later branch.
                            bool listopen = PlayerModel.encounter != null && PlayerModel.encounter.newTrigger;
                            v1.InitWithMapId(MapEventModel.last_map_id);
                            // The shown explore point comes from the config of the last event,
                            // looked up by its id as a string key.
                            MapExploreModel.CurrentShowingPoint = UserModel<MapEventModel, MapEventConfig>.Get(MapEventModel.last_event_id.ToString()).Explore;
                            MultyBossRequest.GetMyBoss(() =>
                            {
                                // After an encounter battle, or when a new encounter trigger
                                // exists, the event list is skipped. Otherwise MapEventListView
                                // opens first, and the reward check runs only once it is shown.
                                if (BattleHelper.Type == BattleHelper.BattleType.EncounterBattle || listopen) {
                                    v1.CheckCanShowRewardView();
                                    OnStartFinished();
                                }
                                else {
                                    this.OpenViewAsync<MapEventListView>(true, (ret3) =>
                                    {
                                        v1.CheckCanShowRewardView();
                                        OnStartFinished();
                                    });
                                }
                            });
                        });
                    }, false);
                    break;
                }
            case SceneSwitchState.BattleToRoleList:
                {
                    SwitchState = SceneSwitchState.Normal;
                    // These three battle-return cases use SwitchView rather than OpenViewAsync and
                    // finish when the switch callback fires.
                    this.SwitchView<RoleListView>((ret3) =>
                    {
                        OnStartFinished();
                    });
                    break;
                }
            case SceneSwitchState.BattleToTrumpList:
                {
                    SwitchState = SceneSwitchState.Normal;
                    this.SwitchView<TrumpListView>((ret3) =>
                    {
                        OnStartFinished();
                    });
                    break;
                }
            case SceneSwitchState.BattleToLotteryView:
                {
                    SwitchState = SceneSwitchState.Normal;
                    this.SwitchView<LotterySelectView>((ret3) =>
                    {
                        OnStartFinished();
                    });
                    break;
                }
            case SceneSwitchState.BookToAvg:
                SwitchState = SceneSwitchState.Normal;
                this.OpenViewAsync<BookView>(true, (ret) =>
                {
                    BookView view = ret as BookView;
                    view.Jump();
                    OnStartFinished();
                });
                break;
            case SceneSwitchState.MainToFriendTown:
                SwitchState = SceneSwitchState.Normal;
                this.OpenViewAsync<FriendView>(true, (ret3) =>
                {
                    OnStartFinished();
                });
                break;
            case SceneSwitchState.TownToFriendTown:
                SwitchState = SceneSwitchState.Normal;
                // The town helper performs the jump itself; this scene only waits for its callback
                // to finish starting.
                VELDEBEXTownHelper.JumpToTown((ret3) =>
                {
                    OnStartFinished();
                });
                break;
            // Both memory-lottery states restore the same pair of views: the lottery view, then
            // its result view opened with a false flag on top of it.
            case SceneSwitchState.MemoryLotteryToEffect:
            case SceneSwitchState.MemoryLotteryToAvg:
                SwitchState = SceneSwitchState.Normal;
                this.OpenViewAsync<MemoryLotteryView>(true, (ret) =>
                {
                    this.OpenViewAsync<MemoryLotteryResultView>(false, ret3 =>
                    {
                        OnStartFinished();
                    });
                });
                break;
            case SceneSwitchState.MultyBossToBattle:
                SwitchState = SceneSwitchState.Normal;
                this.OpenViewAsync<MultyBossView>(true, ret =>
                {
                    var v = ret as MultyBossView;
                    // Selects the tab at index 2 before finishing.
                    v.SetTabIndex(2);
                    OnStartFinished();
                });
                break;
            case SceneSwitchState.BossActivityToBattle:
                SwitchState = SceneSwitchState.Normal;
                // Activity info for the current activity id is fetched first; openFrom then
                // decides what is rebuilt underneath the entry view.
                BossActivityRequest.BossActInfo(BossActivityModel.currActId, () =>
                {
                    // An openFrom value of 0 rebuilds HomeView with the entry view on top, and
                    // Quest rebuilds the quest map instead. Both branches bind the entry view to
                    // the current activity from OperateActivityData.
                    if ((int)BossActivityModel.openFrom == 0)
                    {
                        this.OpenViewAsync<HomeView>(true, ret =>
                        {
                            this.OpenViewAsync<BossActivityEntryView>(false, ret2 =>
                            {
                                var model = ModelMgr.GetInstance().GetModel<OperateActivityData>();
                                (ret2 as BossActivityEntryView).SetModel(model.currAct);
                                OnStartFinished();
                            });
                        });
                    }
                    else if (BossActivityModel.openFrom == BossActivityModel.OpenFrom.Quest)
                    {
                        int mapId = 0;
                        // A positive remembered map id wins. For example, if last_map_id is 0, the
                        // map of the latest next event's config is used instead.
                        if (QuestViewHelper.last_map_id > 0)
                        {
                            // 从地图过来的
                            mapId = QuestViewHelper.last_map_id;
                        }
                        else
                        {
                            // 从指引过来的
                            mapId = MapEventModel.latest_next_event.Config.map_id;
                        }
                        // Opens the quest map for the chosen id and waits for it before stacking
                        // the boss entry view.
                        QuestView.OpenView(mapId, 0, false, () =>
                        {
                            this.OpenViewAsync<BossActivityEntryView>(false, ret2 =>
                            {
                                var model = ModelMgr.GetInstance().GetModel<OperateActivityData>();
                                (ret2 as BossActivityEntryView).SetModel(model.currAct);
                                OnStartFinished();
                            });
                        });
                    }
                }, true);
                break;

            case SceneSwitchState.StoreToAvg:
                {
                    SwitchState = SceneSwitchState.Normal;
                    // The store record is fetched before any store view opens, so the last tag and
                    // type read below reflect the server state.
                    StoreRequest.GetRecord(() =>
                    {
                        this.OpenViewAsync<StoreMainView>(true, (ret) =>
                        {
                            ShopTag shopTag;
                            int tagValue;
                            ShopType shopType;
                            // Reads back the last shop tag and type plus a tag value. For the
                            // activities tag, that value is matched against act_store_id below.
                            StoreModel.GetLastTagAndType(out shopTag, out shopType, out tagValue);
                            var storeMain = ret as StoreMainView;
                            // Ordinary tags reopen StoreView directly. Activity stores first need
                            // their activity list checked.
                            if (shopTag != ShopTag.activities)
                            {
                                this.OpenViewAsync<StoreView>(true, (ret1) =>
                                {
                                    var cacheTabView = ret1 as StoreView;
                                    cacheTabView.OnTagChange(shopTag, tagValue);
                                    // The ContainsKey guard leaves the default tab selected when
                                    // the saved shop type has no cached tab entry, instead of
                                    // throwing on the dictionary lookup.
                                    if (cacheTabView.mTabEntryCache.ContainsKey((int)shopType))
                                    {
                                        var index = cacheTabView.mTabEntryCache[(int)shopType].Index;
                                        cacheTabView.TabControl.OnHeadClick(index);
                                    }
                                    OnStartFinished();
                                });
                            }
                            else
                            {
                                // If the activity list is empty, no entry matches the saved id, or
                                // the match is not valid, only StoreMainView stays open and start
                                // finishes below.
                                var dataList = storeMain.ResetData();
                                if (dataList.Count > 0)
                                {
                                    storeMain.OnActivityClick();
                                    OperateActivityMainModel mainModel = null;

                                    // Takes the first activity whose store id equals the saved tag
                                    // value.
                                    foreach (var model in dataList)
                                    {
                                        if (model.act_store_id == tagValue)
                                        {
                                            mainModel = model;
                                            break;
                                        }
                                    }

                                    if (mainModel != null && mainModel.IsValid())
                                    {
                                        this.OpenViewAsync<StoreView>(true, (ret1) =>
                                        {
                                            var cacheTabView = ret1 as StoreView;
                                            cacheTabView.OnTagChange(shopTag, tagValue);
                                            if (cacheTabView.mTabEntryCache.ContainsKey((int)shopType))
                                            {
                                                var index = cacheTabView.mTabEntryCache[(int)shopType].Index;
                                                cacheTabView.TabControl.OnHeadClick(index);
                                            }
                                            OnStartFinished();
                                        });
                                        // Returning here stops the fallback OnStartFinished below
                                        // from running immediately, so start finishes once, after
                                        // StoreView has opened.
                                        return;
                                    }
                                }

                                OnStartFinished();
                            }
                        });
                    });
                    break;
                }
            case SceneSwitchState.MysteryShopToAvg:
                {
                    SwitchState = SceneSwitchState.Normal;
                    // The mystery shop reopens only while its data reports it open, after its item
                    // list loads. Otherwise the player lands on HomeView.
                    var data = ModelMgr.GetInstance().GetModel<MysteryShopData>();
                    if (data.IsOpen) {
                        MysteryShopRequest.GetItemList(() => {
                            this.OpenViewAsync<MysteryShopView>(true, (ret) =>
                            {
                                OnStartFinished();
                            });
                        });
                    }
                    else
                    {
                        this.OpenViewAsync<HomeView>(true, (ret3) =>
                        {
                            OnStartFinished();
                        });
                    }
                    break;
                }
            default:
                {
                    // Normal and any unlisted state simply open HomeView.
                    this.OpenViewAsync<HomeView>(true, (ret3) =>
                    {
                        OnStartFinished();
                    });
                    break;
                }
        }
    }

    protected override void OnStartFinished()
    {
        base.OnStartFinished();
    }

    public static void SwitchToMain(bool loading)
    {
        // The runtime type name is compared as a string. MainScene is in the global namespace, so
        // the name is exactly "MainScene", and a subclass would not match and would load the scene
        // again.
        string name = ViewController.Navigation.GetType().ToString();
        if (name == "MainScene")
        {
            // Already in MainScene: switch to HomeView within the current navigation controller
            // without loading a scene.
            ViewController.Navigation.SwitchView<HomeView>();
        }
        else
        {
            // From any other controller, load MainScene, passing the loading flag through.
            SwitchScene<MainScene>(loading, null);
        }
    }
}
