using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TilemapInterface : MonoBehaviour
{
    public static TilemapInterface I;
    public TownView TownView;
    public TilemapView TilemapView;
    public TilemapLayers TilemapLayers;
    public TileManager TileManager;
    public TilemapTouch TilemapTouch;
    public TilemapDesignMenus TilemapDesignMenus;
    public BuildMenus BuildMenus;

    public BuildingConfig Painter;

    public BuildingUnit SelectBuilding;

    /// <summary>
    /// Tiles of the road or wall stroke in progress, in drawing order; except under the tear-down
    /// painter, each entry is an orthogonal neighbour of the one before, and only the first and
    /// last carry highlights.
    /// </summary>
    public LinkedList<TileGroup> RoadLink = new LinkedList<TileGroup>();

    public Dictionary<string, BuildingUnit> AllBuildings = new Dictionary<string, BuildingUnit>();

    public List<RoleUnit> AllRoles = new List<RoleUnit>();

    /// <summary>
    /// Set when a wall stroke records changes; TilemapLayers.Update re-sorts the buildings on its
    /// next frame and clears it again.
    /// </summary>
    public bool NeedSortBuilding;

    public bool BuildingMoving;

    /// <summary>
    /// Pending camera target: before Start it is only stored, and Start moves the map to it.
    /// </summary>
    private Vector3Int _movePos = new Vector3Int(39, 0, 0);

    private bool _initialized;

    /// <summary>
    /// After Start the map moves to the new position at once; before Start the value is only stored
    /// and is applied by Start with offset true.
    /// </summary>
    public void MapMovePos(Vector3Int inp, bool offset)
    {
        _movePos = inp;
        if (_initialized)
        {
            TilemapTouch.MoveMapTo(_movePos, offset);
        }
    }

    public Vector3Int MapMovePos()
    {
        return _movePos;
    }

    void Awake()
    {
        I = this;
    }

    void Start()
    {
        TilemapTouch.MoveMapTo(MapMovePos(), true);
        _initialized = true;
    }

    public BuildingUnit GetBuilding(string buildUuid)
    {
        if (AllBuildings.ContainsKey(buildUuid))
        {
            return AllBuildings[buildUuid];
        }
        return null;
    }

    /// <summary>
    /// Scans every building and returns the first match, in dictionary enumeration order, whose
    /// tile at the building's position is open; a match on a closed tile is skipped and the scan
    /// goes on, and null comes back when none qualify.
    /// </summary>
    public BuildingUnit GetBuildingWithConfig(int build_id)
    {
        foreach (var item in AllBuildings)
        {
            if (item.Value.Config.build_id == build_id)
            {
                TileGroup tile = TileManager.Get(item.Value.Pos.x, item.Value.Pos.y);
                if (tile.IsOpen)//只返回一个开启的岛 
                {
                    return item.Value;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A missing id is ignored; with release false only the dictionary entry is dropped and the
    /// GameObject stays in the scene.
    /// </summary>
    public void RemoveBuilding(string buildUuid, bool release)
    {
        if (AllBuildings.ContainsKey(buildUuid))
        {
            if (release)
            {
                Destroy(AllBuildings[buildUuid].gameObject);
            }
            AllBuildings.Remove(buildUuid);
        }
    }

    public void OnDesignFloorClick()
    {
        TownView.TownMenus.SetActiveEx(false);
        TilemapDesignMenus.Show(TilemapDesignPage.Floor);
    }

    public void OnDesignRoadClick()
    {
        TownView.TownMenus.SetActiveEx(false);
        TilemapDesignMenus.Show(TilemapDesignPage.Road);
    }

    public void OnDesignDecorativeClick()
    {
        TownView.TownMenus.SetActiveEx(false);
        TilemapDesignMenus.Show(TilemapDesignPage.Decorative);
    }

    public void OnDesignMenusClose()
    {
        Painter = null;
        TownView.TownMenus.SetActiveEx(true);
        TilemapDesignMenus.Show(TilemapDesignPage.None);
    }

    public void OnSelectBuilding(BuildingUnit unit)
    {
        AudioPlayer.PlayUIClick("Sound/ui/button001");
        // The previous selection's highlight is hidden before the new unit replaces it.
        if(SelectBuilding!=null)
        {
            SelectBuilding.HideHighlight();
        }
        SelectBuilding = unit;
        OnDesignMenusClose();
        // Must follow OnDesignMenusClose, which turns the town menus back on; this hides them
        // again while the building menu shows.
        TownView.TownMenus.SetActiveEx(false);
        BuildMenus.OnEnterSelect(unit);
    }

    /// <summary>
    /// 长按建筑
    /// </summary>
    /// <param name="unit"></param>
    public void OnLongTouchBuilding(BuildingUnit unit)
    {
        // A building that is levelling up cannot be moved, and a localized message is shown
        // instead.
        if(unit.InLevelUp())
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200036));
            return;
        }
        // If another building is still being dragged, its move is ended first, so it is reset or
        // destroyed before the new unit becomes SelectBuilding.
        if (SelectBuilding != null && BuildingMoving)
        {
            OnMoveBuildingEnded();
        }
        OnMoveBuildingStart(unit);
    }

    /// <summary>
    /// 取消设施选中
    /// </summary>
    public void OnCancelSelectBuilding()
    {
        AudioPlayer.PlayUIClick("Sound/ui/button005");
        BuildingMoving = false;
        if(SelectBuilding!=null)
        {
            SelectBuilding.HideHighlight();
        }
        SelectBuilding = null;
        // OnDesignMenusClose also clears Painter and hides the design menus.
        OnDesignMenusClose();
        TownView.TownMenus.SetActiveEx(true);
        BuildMenus.OnCancelSelect();
    }
    /// <summary>
    /// 移动 设施
    /// 开始移动
    /// </summary>
    /// <param name="unit"></param>
    public void OnMoveBuildingStart(BuildingUnit unit)
    {
        BuildingMoving = true;
        SelectBuilding = unit;
        TownView.TownMenus.SetActiveEx(false);
        BuildMenus.OnEnterSelect(unit);
        SelectBuilding.OnMoveBegan();
    }

    /// <summary>
    /// 移动 设施
    /// 移动中
    /// </summary>
    /// <param name="mousePos"></param>
    public void OnMoveBuilding(Vector3 mousePos)
    {
        // Converts the touch point to a cell on layer index 6, passing the negated touch offset of
        // the building's image, and hands that cell to the building.
        SelectBuilding.OnBuildMoved(TilemapTouch.GetCellPosWithScreenPos(mousePos, 6, -SelectBuilding.Image.TouchOffset.x, -SelectBuilding.Image.TouchOffset.y));
    }

    /// <summary>
    /// Requires SelectBuilding to be set. For building configs, a unit without a Model is destroyed
    /// and any other is put back by ResetPos; other configs stay where OnMoveEnded left them, and
    /// the selection is cleared either way.
    /// </summary>
    public void OnMoveBuildingEnded()
    {
        Painter = null;
        BuildingMoving = false;
        SelectBuilding.OnMoveEnded();
        if(SelectBuilding.Config.IsBuilding)
        {
            if (SelectBuilding.Model == null)
            {
                Destroy(SelectBuilding.gameObject);
            }
            else
            {
                SelectBuilding.ResetPos();
            }
        }
        SelectBuilding = null;
    }

    public void OnDesignDrawStarted(BuildingConfig config)
    {
        Painter = config;
        TownView.TownMenus.SetActiveEx(false);
        TilemapDesignMenus.OnDrawBegan();
    }

    /// <summary>
    /// 退出绘制模式 
    /// </summary>
    public void OnDesignDrawEnded()
    {
        Painter = null;
        // Only the two ends of a stroke are highlighted, so turning those off is enough before the
        // list is dropped.
        if (RoadLink.Count > 0)
        {
            RoadLink.First.Value.Road.ShowHighlight = false;
            RoadLink.Last.Value.Road.ShowHighlight = false;
        }
        RoadLink.Clear();
        TownView.TownMenus.SetActiveEx(false);
        TilemapDesignMenus.OnDrawEnded();
        // Pending changes are discarded here, so an unsaved stroke is not carried into the next
        // draw.
        TileManager.Changes.Clear();
    }

    public void OnDrawFloor(Vector3Int tilepos)
    {
        TileGroup tile = TileManager.Get(tilepos.x, tilepos.y);
        if (!tile.IsOpen)
        {
            TileManager.Error = TilemapBrushError.TileOutside;
            ShowError();
            return;
        }
        // On failure ShowError reports whatever reason TileManager.Error holds at that moment.
        if (!TileManager.SetConfig(tilepos.x, tilepos.y, Painter))
        {
            ShowError();
            return;
        }
        // Partial refresh (false), unlike the full refresh that ResetDraw asks for.
        TileManager.RefreshTiles(false);
    }

    public void OnDrawRoad(Vector3Int tilepos)
    {
        if (UpdateLink(tilepos))
        {
            TileManager.RefreshTiles(false);
        }
    }

    public void OnDrawWall(Vector3Int tilepos)
    {
        if (UpdateLink(tilepos))
        {
            // A wall edit can change how buildings overlap, so any recorded change asks
            // TilemapLayers to re-sort them.
            if (TileManager.Changes.Count > 0)
            {
                NeedSortBuilding = true;
            }
            TileManager.RefreshTiles(false);
        }
    }

    /// <summary>
    /// 建筑新建
    /// </summary>
    public void OnDrawBuild()
    {
        //get the center pos of the screen
        Vector3Int pos = TilemapTouch.GetCellPosWithScreenPos(new Vector3(Screen.width / 2, Screen.height / 2), 6);
        TileGroup tile = TileManager.Get(pos.x, pos.y);
        // The new unit is created under the highlight layer, at the cell under the screen centre,
        // and at once enters move mode so the player drags it from there.
        SelectBuilding = Loader.GetViewPrefab("Prefabs/Town/BuildingUnit", TilemapLayers.HighlightParent).GetComponent<BuildingUnit>();
        SelectBuilding.InitWithBuildData(tile, Painter);
        OnMoveBuildingStart(SelectBuilding);
    }

    /// <summary>
    /// Extends, shortens or rejects the stroke for one touched cell, and returns true only when
    /// RoadLink changed. Touching the last cell again is ignored. Unless tearing down, the new cell
    /// must share a row or column with the last one and lie one step away: from (3,5), the cells
    /// (4,5) and (3,6) pass while (4,6) fails with RoadDrawNotAtEnd. The cell must then be open and
    /// accept a road.
    /// </summary>
    private bool UpdateLink(Vector3Int tilepos)
    {
        TileGroup tile = TileManager.Get(tilepos.x, tilepos.y);
        if (RoadLink.Count > 0)
        {
            if (RoadLink.Last.Value == tile)
            {
                return false; //重复的格子不刷新
            }
            if (Painter != TileManager.TearDown)
            {
                // This branch passes when the cell is on the same row and at most one column away.
                if (Mathf.Abs(RoadLink.Last.Value.Pos.x - tile.Pos.x) > 1 || RoadLink.Last.Value.Pos.y != tile.Pos.y)
                {
                    // Otherwise the cell passes when it is on the same column and at most one row
                    // away.
                    if (Mathf.Abs(RoadLink.Last.Value.Pos.y - tile.Pos.y) > 1 || RoadLink.Last.Value.Pos.x != tile.Pos.x)
                    {
                        //error: can't draw no link road
                        TileManager.Error = TilemapBrushError.RoadDrawNotAtEnd;
                        ShowError();
                        return false;
                    }
                }
            }
        }
        if (!tile.IsOpen)
        {
            TileManager.Error = TilemapBrushError.TileOutside;
            ShowError();
            return false;
        }
        if (!tile.CanRoad())
        {
            TileManager.Error = TilemapBrushError.BuildingBlock;
            ShowError();
            return false;
        }
        // Stepping onto the second-to-last cell walks the stroke back: the stroke (3,5),(4,5)
        // followed by a touch on (3,5) leaves only (3,5). This test runs after the adjacency, open
        // and CanRoad checks, so a step back must still pass them.
        if (RoadLink.Count > 1)
        {
            TileGroup beforeTile = RoadLink.Last.Previous.Value;
            if (tile == beforeTile)
            {
                tile.Road.UnlinkRoad(RoadLink.Last.Value);
                RoadLink.RemoveLast();
                RefreshRoads();
                RoadLink.First.Value.Road.ShowHighlight = true;
                RoadLink.Last.Value.Road.ShowHighlight = true;
                return true;
            }
        }
        RoadLink.AddLast(tile);
        RefreshRoads();
        RoadLink.First.Value.Road.ShowHighlight = true;
        RoadLink.Last.Value.Road.ShowHighlight = true;
        return true;
    }

    /// <summary>
    /// Rebuilds the road graphics of the whole stroke, not just the newest cell, so a cell removed
    /// by walking back also loses its links.
    /// </summary>
    private void RefreshRoads()
    {
        //1.将原始连接路刷回当前配置 刷新想连接的格子以备修改
        foreach (TileGroup item in RoadLink)
        {
            // Each stroke cell and its four orthogonal neighbours are recorded, because linking
            // changes how the neighbours connect.
            TileManager.AddChanged(item.Pos.x, item.Pos.y);
            TileManager.AddChanged(item.Pos.x + 1, item.Pos.y);
            TileManager.AddChanged(item.Pos.x - 1, item.Pos.y);
            TileManager.AddChanged(item.Pos.x, item.Pos.y + 1);
            TileManager.AddChanged(item.Pos.x, item.Pos.y - 1);
        }
        foreach (string pos in TileManager.Changes)
        {
            // Neighbours of cells at the edge can lie outside the map and are skipped here.
            if (!TileManager.AllTiles.ContainsKey(pos))
            {
                continue;
            }
            TileGroup tile = TileManager.Get(pos);

            TileExtra extra = null;
            // Each recorded tile is restored from the saved design in TownModel.User.designs,
            // keyed by x and then y; a tile with no entry, or with a road_id of 0, loses its road
            // config.
            if (TownModel.User.designs.ContainsKey(tile.Pos.x))
            {
                if (TownModel.User.designs[tile.Pos.x].ContainsKey(tile.Pos.y))
                {
                    extra = TownModel.User.designs[tile.Pos.x][tile.Pos.y];
                }
            }
            if (extra == null || extra.road_id == 0)
            {
                tile.Road.SetConfig(null);
            }
            else
            {
                BuildingConfig road_config = ConfigModel<BuildingConfig>.Get(extra.road_id);//通过road id 找到road 
                tile.SetConfig(road_config, road_config.layer_id);//更新 config image 的位置和scale
                // The direction is written with at least four digits and leading zeros, so 12
                // becomes "0012".
                tile.Road.Direction = extra.direction.ToString("d4");//更新 图片方向 
                tile.Road.near.FromString(tile.Road.Direction);//更新 img面向
            }
            tile.Road.ShowHighlight = false;
        }
        //2.连接路
        var p = RoadLink.First;
        while (p != RoadLink.Last)
        {
            TileGroup tile = p.Value;
            TileGroup next = p.Next.Value;
            tile.Road.LinkRoad(next);
            p = p.Next;
        }

        //3.设置向量Direction
        foreach (TileGroup item in RoadLink)
        {
            // Stroke cells then take the painter's config and a direction built from their new
            // links, overriding the restored state.
            item.Road.SetConfig(Painter);
            item.Road.Direction = item.Road.near.ToString();
        }
        //4.计算然后更新 最终形态
        foreach (TileGroup item in RoadLink)
        {
            item.Road.UpdateRoadNear();
        }
    }

    /// <summary>
    /// Painter must be set, because its BuildType picks the branch. Floor, road and wall all clear
    /// TileManager's drawing; road and wall also drop the stroke and its end highlights. Any other
    /// type gets only the full refresh.
    /// </summary>
    public void ResetDraw()
    {
        if (Painter.BuildType == BuildingType.Floor)
        {
            TileManager.ClearDraw();
        }
        else if (Painter.BuildType == BuildingType.Road || Painter.BuildType == BuildingType.Wall)
        {
            TileManager.ClearDraw();
            if (RoadLink.Count > 0)
            {
                RoadLink.First.Value.Road.ShowHighlight = false;
                RoadLink.Last.Value.Road.ShowHighlight = false;
            }
            RoadLink.Clear();
        }
        TileManager.RefreshTiles(true);
    }

    public void ShowError()
    {
        // The error enum's integer value also serves as the text id.
        TextChangedView.AddChangedAndShow(TextConfig.Tr((int)TileManager.Error));
    }

    /// <summary>
    /// In-place insertion sort that returns the same list. An element is shifted right while
    /// list[j].Before(temp) is negative, so afterwards no adjacent pair has a negative Before, and
    /// ties keep their order. From [A,B] with Before(A,B) &lt; 0, B moves to the front, giving
    /// [B,A]. Lists of zero or one element come back unchanged.
    /// </summary>
    public List<SortSize> InsertionSort(List<SortSize> list)
    {
        for (int i = 1; i < list.Count; i++)
        {
            SortSize temp = list[i];
            int j = i - 1;
            bool isok = false;
            do
            {
                if (list[j].Before(temp) < 0)
                {
                    list[j + 1] = list[j];
                    j--; //直接赋值替换 不需要交换
                    // j reaching -1 ends the loop, so temp lands at index 0.
                    if (j < 0)
                        isok = true;
                }
                else
                {
                    isok = true;
                }

            } while (!isok);
            list[j + 1] = temp;
        }
        return list;
    }
}
