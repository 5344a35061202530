/*
 * Shows one town building on the tile map and handles its touch, move, upgrade-timer and
 * resource-bubble behaviour. Create loads the prefab under the building layer, and
 * InitWithBuildData copies the tile position and facing, then builds the sprite through
 * UpdateModel and the footprint through UpdateDirc. Create2D instead builds a preview with no
 * model and moves its whole hierarchy to the UI layer. Dirc and Space are shared state: UpdateDirc
 * derives Space from Config.Space and Dirc, and ShowHighlight, BuildEnabled and LvUp read it. A
 * move runs OnMoveBegan, then OnBuildMoved for each cell, then OnMoveEnded or ResetPos, while
 * Update drives the gather or steal bubble each frame once a model exists.
 */
using UnityEngine;

public class BuildingUnit : MonoBehaviour
{
    public BuildingConfig Config;
    public BuildingModel Model;
    public Transform LvImages;
    public Transform TileHighlights;
    public Transform UnitRoot;
    [HideInInspector]
    public BuildingIcon Image;
    public BuildingLvUpAnim LvUp;
    public GameObject LvUpFinished;
    public GameObject Bubble;
    public UISpriteRenderer[] BubbleIcons;
    public SpriteSlider BubbleSlider;
    public UISpriteRenderer[] Highlights;
    [HideInInspector]
    public Vector2Int Space = new Vector2Int();
    public Vector3Int Pos;
    [HideInInspector]
    public int Dirc;
    public bool IsTouchDown;

    private void Start()
    {
        // Both entries act only as sprite templates whose spriteInfo ShowHighlight copies into the
        // per-tile highlights, so they are scaled to zero to stay invisible; Highlights needs at
        // least two entries.
        Highlights[0].transform.localScale = Vector3.zero;
        Highlights[1].transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// 在地图上创建玩家的建筑
    /// </summary>
    public static BuildingUnit Create(BuildingModel model)
    {
        // The unit is parented to the map's building layer, and InitWithBuildData then finds the
        // tile group at the model's position.
        var go = Loader.GetViewPrefab("Prefabs/Town/BuildingUnit", TilemapInterface.I.TilemapLayers.BuildingParent);
        var unit = go.GetComponent<BuildingUnit>();
        unit.InitWithBuildData(model);
        return unit;
    }

    public static BuildingUnit Create2D(BuildingConfig config, Transform parent)
    {
        var go = Loader.GetViewPrefab("Prefabs/Town/BuildingUnit", parent);
        var resConfig = ConfigModel<ResourcesConfig>.Get(config.resource_id);
        var unit = go.GetComponent<BuildingUnit>();
        unit.Config = config;
        // Passing false skips the map sort flag and hides the tile highlights; with Model left
        // null, UpdateModel also hides LvUp.
        unit.UpdateModel(false);

        // GetComponentsInChildren includes the root itself and the icon UpdateModel just created,
        // so the entire preview ends up on the UI layer.
        var ls = go.GetComponentsInChildren<Transform>();
        for (int i = 0; i < ls.Length; i++)
        {
            ls[i].gameObject.layer = LayerMask.NameToLayer("UI");
        }
        return unit;
    }

    public void InitWithBuildData(TileGroup group, BuildingConfig config)
    {
        Config = config;

        Pos = group.Pos;

        // A unit with no model is a new placement and starts with Dirc 1, which keeps Config.Space
        // unswapped and mirrors the sprite; a placed building reuses its saved isLeft.
        if (Model == null)
        {
            Dirc = 1; // 默认朝向
        }
        else
        {
            Dirc = Model.isLeft;
        }

        UpdatePosition();
        this.UpdateModel(true);
        UpdateDirc();

        // Only a placed building registers itself in its tile group's Build record; OnMoveBegan
        // and OnDestroy clear that record, and ResetPos registers it again.
        if (Model != null)
        {
            group.Build.ExpendBuild(this);
        }
    }

    public void InitWithBuildData(BuildingModel model)
    {
        // Model is assigned before delegating so the other overload takes the saved facing and
        // registers the building in this group.
        var group = TilemapInterface.I.TileManager.Get(model.Pos.x, model.Pos.y);
        Model = model;
        InitWithBuildData(group, model.Config);
    }

    public void UpdateHighlightWithGroup(TileGroup group)
    {
        TileHighlights.gameObject.SetActiveEx(true);
    }

    // 显示时，哪些格子可以点击建造
    public void ShowHighlight()
    {
        // Highlights[0] supplies the buildable sprite and Highlights[1] the blocked one.
        var canBuild = Highlights[0];
        var canNotBuild = Highlights[1];

        TileHighlights.gameObject.SetActiveEx(true);
        for (var i = 0; i < Space.x; i++)
        {
            for (var j = 0; j < Space.y; j++)
            {
                // Each footprint cell is offset from Pos; a cell with no group, such as one off
                // the map, or whose group fails CanBuild gets the blocked sprite. For example a 2
                // by 3 footprint touches the children named "0,0" through "1,2".
                TileGroup group = TilemapInterface.I.TileManager.Get(Pos.x + i, Pos.y + j);
                if (group != null && group.CanBuild())
                {
                    var highlight = TileHighlights.Find(i + "," + j).GetComponent<UISpriteRenderer>();
                    highlight.spriteInfo = canBuild.spriteInfo;
                }
                else
                {
                    var highlight = TileHighlights.Find(i + "," + j).GetComponent<UISpriteRenderer>();
                    highlight.spriteInfo = canNotBuild.spriteInfo;
                }
            }
        }
    }

    public void HideHighlight()
    {
        TileHighlights.gameObject.SetActiveEx(false);
    }

    public void OnUpDownPointerLongTouch()
    {
        var group = TilemapInterface.I.TileManager.Get(Pos.x, Pos.y);
        if (group.IsOpen == false)
        {
            return;
        }

        // A long touch only opens the building when no painter is active and the town is the
        // player's own.
        if (null == TilemapInterface.I.Painter && !TownModel.User.IsFriendTown)
        {
            TilemapInterface.I.OnLongTouchBuilding(this);
        }
    }

    public void OnUpDownPointerDown()
    {
        Vector2 localPos;
        // Maps the pointer into this unit's RectTransform through the map touch camera; if the
        // point cannot be mapped, the icon keeps its previous TouchOffset.
        var flag = RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), Input.mousePosition, TilemapInterface.I.TilemapTouch.Camera, out localPos);
        if (flag)
        {
            Image.TouchOffset = localPos;
        }
    }

    public void OnUpDownPointerUp()
    {
        var group = TilemapInterface.I.TileManager.Get(Pos.x, Pos.y);
        if (group.IsOpen == false)
        {
            return;
        }

        // While a building is being moved, releasing the pointer does not select this one.
        if (TilemapInterface.I.BuildingMoving == true)
        {
            // 移动建筑时，不能点击
            return;
        }

        if (TilemapInterface.I.Painter == null)
        {
            TilemapInterface.I.OnSelectBuilding(this);
        }
    }

    public void OnBuildingLongTouch()
    {
        // IsTouchDown is cleared before the open-tile check, so it resets even on closed tiles;
        // unlike OnUpDownPointerLongTouch there is no friend-town check here.
        IsTouchDown = false;
        var group = TilemapInterface.I.TileManager.Get(Pos.x, Pos.y);
        if (group.IsOpen == false)
        {
            return;
        }

        if (TilemapInterface.I.Painter == null)
        {
            TilemapInterface.I.OnLongTouchBuilding(this);
        }
    }

    private void OnDestroy()
    {
        // A placed building unregisters by id and clears the group at its saved model position,
        // not the current Pos, which differs during a move.
        if (Model != null)
        {
            TilemapInterface.I.RemoveBuilding(Model.id, false);
            var group = TilemapInterface.I.TileManager.Get(Model.Pos.x, Model.Pos.y);
            group.Build.Clear();
        }
    }

    public void FlipX()
    {
        // Toggles between 0 and 1; any other stored value becomes 0.
        Dirc = Dirc == 0 ? 1 : 0;
        UpdateDirc();
    }

    public void PlayLvUp()
    {
        var loader = LvUpFinished.GetComponent<AssetBundleLoader>();
        // CleanUp before Load makes the finish effect reload and replay on every call.
        loader.CleanUp();
        loader.Load();
        LvUpFinished.SetActiveEx(true);
        loader.Asset.SetActiveEx(true);
        loader.SetLayer("Effect", 0, true);
    }

    public void UpdateModel(bool isInTown = true)
    {
        // The old icon is destroyed first so only one sprite sits under LvImages.
        if (Image != null)
        {
            Destroy(Image.gameObject);
            Image = null;
        }

        var resConfig = ConfigModel<ResourcesConfig>.Get(Config.resource_id);
        // The prefab path comes from the resources config's fg field for this building.
        var go = Loader.GetViewPrefab("Prefabs/Town/Buildings/" + resConfig.fg, LvImages);
        Image = go.GetComponent<BuildingIcon>();
        // The icon's touch rect gets a back-reference so its touches reach this unit.
        Image.TouchRect.GetComponent<BuildingTouch>().Unit = this;

        if (isInTown)
        {
            TilemapInterface.I.NeedSortBuilding = true;
            MoveTouchRectToCamera(TilemapInterface.I.TilemapTouch.Camera.transform);
        } else
        {
            HideHighlight();
        }

        UpdateDirc();

        // next_level_time selects the upgrade display: in a friend's town it is hidden; a positive
        // value is a finish time compared with server time, so at server time 1000 a value of 900
        // calls OnCDOver and 1200 starts a countdown; -1 is passed on to SetCd; 0 or other
        // negatives hide it.
        if (TownModel.User.IsFriendTown)
        {
            LvUp.gameObject.SetActiveEx(false);
        }
        else if (Model != null && Model.next_level_time > 0)
        {
            LvUp.gameObject.SetActiveEx(true);
            if (Model.next_level_time < GameTimeTool.ServerTime())
            {
                LvUp.OnCDOver();
            } else
            {
                LvUp.SetSpace(Space);
                LvUp.SetCd(Model.next_level_time);
            }
        }
        else if (Model != null && Model.next_level_time == -1)
        {
            LvUp.gameObject.SetActiveEx(true);
            LvUp.SetSpace(Space);
            LvUp.SetCd(-1);
        }
        else
        {
            LvUp.gameObject.SetActiveEx(false);
        }

        // Product type 1 uses gold icons and 2 soul icons for all three bubble stages; other types
        // keep the prefab sprites.
        if (Config.product_type == 1)
        {
            this.BubbleIcons[0].spriteInfo = GameImageTool.GetBigGoldIcon();
            this.BubbleIcons[1].spriteInfo = GameImageTool.GetBigGoldIcon();
            this.BubbleIcons[2].spriteInfo = GameImageTool.GetBigGoldIcon();
        }
        else if (Config.product_type == 2)
        {
            this.BubbleIcons[0].spriteInfo = GameImageTool.GetBigSoulIcon();
            this.BubbleIcons[1].spriteInfo = GameImageTool.GetBigSoulIcon();
            this.BubbleIcons[2].spriteInfo = GameImageTool.GetBigSoulIcon();
        }
    }

    public void UpdateDirc()
    {
        // Dirc 1 takes Config.Space as (x, y), any other value swaps them; Config.Space [2,3]
        // gives Space (2,3) for Dirc 1 and (3,2) for Dirc 0.
        if (Dirc == 1)
        {
            Space.x = Config.Space[0];
            Space.y = Config.Space[1];
        }
        else
        {
            Space.y = Config.Space[0];
            Space.x = Config.Space[1];
        }

        // Highlight children exist only for a 3 by 3 grid named "i,j"; cells outside Space are
        // hidden.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                if (i >= Space.x || j >= Space.y)
                {
                    TileHighlights.Find(i + "," + j).gameObject.SetActiveEx(false);
                }
                else
                {
                    TileHighlights.Find(i + "," + j).gameObject.SetActiveEx(true);
                }
            }
        }

        GetComponent<SortSize>().LeftTop = Space.x;
        GetComponent<SortSize>().RightTop = Space.y;

        // Dirc 1 mirrors the sprite with an x scale of -1; Image must already exist, so this runs
        // after UpdateModel has created the icon.
        Image.transform.localScale = new Vector3(Dirc == 1 ? -1 : 1, 1, 1);
    }

    public void UpdatePosition()
    {
        transform.localPosition = TilemapInterface.I.TilemapLayers.GetPosByTilePos(Pos, 7);
        LvUp.SetSpace(Space);
    }

    private void Update()
    {
        if (Model == null)
        {
            return;
        }

        // Only resource buildings with a model show a bubble; every other case hides it.
        if (Model.Config.BuildType == BuildingType.Resource)
        {
            // In a friend's town a non-friend sees no bubble, and while IsSwitching the bubble is
            // left in its last state.
            if (TownModel.User.IsFriendTown)
            {
                if (TownModel.User.IsFriend == false)
                {
                    Bubble.SetActiveEx(false);
                }
                else
                {
                    if (TownModel.User.IsSwitching)
                    {
                        // 正在跳转，不执行这里的
                    } else
                    {
                        Bubble.SetActiveEx(TownModel.User.IsCanSteal);
                        BubbleIcons[0].gameObject.SetActiveEx(true);
                        BubbleIcons[1].gameObject.SetActiveEx(false);
                        BubbleIcons[2].gameObject.SetActiveEx(false);
                        BubbleSlider.gameObject.SetActiveEx(false);

                        // The hit test runs by hand on mouse release: it is skipped when the
                        // pointer is over the named UI object, and the release point must fall
                        // inside the bubble's rect.
                        if (Input.GetMouseButtonUp(0) && !Utils.IsPointerOverUIObject("VELDEBEXMap") && Bubble.activeSelf)
                        {
                            var rectTransform = Bubble.GetComponent<RectTransform>();
                            Vector2 localPos = Vector2.zero;
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, TilemapInterface.I.TilemapTouch.Camera,  out localPos);
                            if (rectTransform.rect.Contains(localPos))
                            {
                                OnBubbleClick();
                            }
                        }
                    }
                }
            }
            else if (Model.next_level_time == 0 && (Model.last_gather_time + Model.LevelUpConfig.bubble < GameTimeTool.ServerTime()))
            {
                // In the player's own town the bubble shows only when no upgrade is pending
                // (next_level_time 0) and more than LevelUpConfig.bubble has passed since the last
                // gather.
                Bubble.SetActiveEx(true);
                BubbleSlider.gameObject.SetActiveEx(true);
                // Fill rate is elapsed over 3600, times Unit.num, truncated to int, divided by
                // max, capped at 1; elapsed 7200, num 50 and max 200 give 100 / 200 = 0.5, which
                // selects the second icon.
                float m = GameTimeTool.ServerTime() - Model.last_gather_time;
                var v = m / 3600f;
                var rate = (int)(Model.LevelUpConfig.Resource.Unit.num * v) / (float)Model.LevelUpConfig.max;
                if (rate > 1)
                {
                    rate = 1;
                }

                BubbleSlider.FillAmount = rate;
                if (rate < 0.5f)
                {
                    BubbleIcons[0].gameObject.SetActiveEx(true);
                    BubbleIcons[1].gameObject.SetActiveEx(false);
                    BubbleIcons[2].gameObject.SetActiveEx(false);

                } else if (rate < 1f)
                {
                    BubbleIcons[0].gameObject.SetActiveEx(false);
                    BubbleIcons[1].gameObject.SetActiveEx(true);
                    BubbleIcons[2].gameObject.SetActiveEx(false);
                } else
                {
                    BubbleIcons[0].gameObject.SetActiveEx(false);
                    BubbleIcons[1].gameObject.SetActiveEx(false);
                    BubbleIcons[2].gameObject.SetActiveEx(true);
                }



                if (Input.GetMouseButtonUp(0) && !Utils.IsPointerOverUIObject("VELDEBEXMap"))
                {
                    var rectTransform = Bubble.GetComponent<RectTransform>();
                    Vector2 localPos = Vector2.zero;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, TilemapInterface.I.TilemapTouch.Camera, out localPos);
                    if (rectTransform.rect.Contains(localPos))
                    {
                        OnBubbleClick();
                    }
                }

            }
            else
            {
                // An upgrading building, or one still under the bubble threshold, has no bubble.
                Bubble.SetActiveEx(false);
            }
        } else
        {
            Bubble.SetActiveEx(false);
        }
    }

    public void MoveTouchRectToCamera(Transform camera)
    {

    }

    public void OnBuildingTouch()
    {
        TilemapInterface.I.BuildMenus.OnEnterSelect(this);
    }

    public bool InLevelUp()
    {
        // True for any positive finish time, even one already passed; -1 and 0 give false.
        if (Model != null && Model.next_level_time > 0)
        {
            return true;
        }
        return false;
    }

    // 用户交互与逻辑
    public void OnBuildingLongTouch(bool isnew)
    {

    }

    public void OnMoveBegan()
    {
        transform.SetParent(TilemapInterface.I.TilemapLayers.HighlightParent);
        var pos = transform.localPosition;
        // The moving building sits at depth -980, the same depth OnBuildMoved uses.
        pos.z = -980;
        transform.localPosition = pos;

        MoveTouchRectToCamera(TilemapInterface.I.TilemapTouch.Camera.transform);

        // A placed building clears its group's Build record before ShowHighlight checks CanBuild
        // on its cells.
        if (Model != null) {
            var group = TilemapInterface.I.TileManager.Get(Pos.x, Pos.y);
            group.Build.Clear();
        }

        ShowHighlight();
    }

    public bool BuildEnabled()
    {
        // Returns false at the first footprint cell with no group or failing CanBuild; a
        // zero-sized Space yields true.
        for (int i = 0; i < Space.x; i++)
        {
            for (int j = 0; j < Space.y; j++)
            {
                TileGroup group = TilemapInterface.I.TileManager.Get(Pos.x + i, Pos.y + j);
                if (group != null && group.CanBuild())
                {
                } else
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void OnBuildMoved(Vector3Int pos)
    {
        var localPosition = TilemapInterface.I.TilemapTouch.GetLocalPosWithCellPos(pos, (int)UICanvasOrder.VELDEBEXMapEntities);
        localPosition.z = -980;
        transform.localPosition = localPosition;
        MoveTouchRectToCamera(TilemapInterface.I.TilemapTouch.Camera.transform);

        // Pos is updated before ShowHighlight so the highlights test the new footprint.
        Pos = pos;
        ShowHighlight();
    }

    public void OnMoveEnded()
    {
        TileHighlights.gameObject.SetActiveEx(false);
        // Returning the unit to the building layer and flagging a re-sort restores normal draw
        // order; Pos and Model are not changed here.
        transform.SetParent(TilemapInterface.I.TilemapLayers.BuildingParent);
        TilemapInterface.I.NeedSortBuilding = true;
        HideHighlight();
    }

    public void ResetPos()
    {
        // A unit with no model is an unsaved placement and is destroyed; otherwise the saved
        // position and facing are restored, Space is recomputed and the tile group registration is
        // redone.
        if (Model == null)
        {
            Destroy(gameObject);
            return;
        }

        Pos = Model.Pos;
        Dirc = Model.isLeft;
        UpdateDirc();

        var group = TilemapInterface.I.TileManager.Get(Model.Pos.x, Model.Pos.y);
        group.Build.ExpendBuild(this);
        UpdatePosition();
    }

    public void OnLvUpClick()
    {
    }

    public void OnBubbleClick()
    {
        // Pending resource change tips are cleared before the request; a friend's town sends a
        // steal, the player's own town a gather.
        PlayerModel.ResChangedTips.Clear();

        if (TownModel.User.IsFriendTown)
        {
            TownRequest.StealRes(Model);
        } else
        {
            TownRequest.BuildingGather(Model);
        }
        AudioPlayer.PlayUIClick("Sound/ui/button011");
    }
}
