/*
 * Keeps a grid of tile groups keyed by "x,y" and draws each group's floor and road layers onto
 * Unity tilemaps. TileManager.Start builds the grid from map JSON, lays base land, then applies
 * the user's saved floors, roads, buildings and roles. Each tile group holds six floor slots, one
 * road and one building footprint, and the grid is drawn from these. Every config change registers
 * its cell, and sometimes its neighbours, in the manager's Changes set. RefreshTiles later redraws
 * only those cells, using each cell's neighbours to pick edge-aware brushes by a four-character
 * pattern.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.Tilemaps;
using LitJson;

[Serializable]
public class BrushDictionary : Dictionary<string, TileBase>
{
    /// <summary>
    /// Keys and values are parallel lists: index i of BrushKeys pairs with index i of BrushValues,
    /// so both must have the same length and order.
    /// </summary>
    public List<string> BrushKeys = new List<string>();
    public List<TileBase> BrushValues = new List<TileBase>();
    /// <summary>
    /// Copies the list pairs into the dictionary itself; base.Add throws on a key already present,
    /// so a duplicated key, or running this again without clearing, raises an exception.
    /// </summary>
    public void Refresh()
    {
        for (int i = 0; i < BrushKeys.Count; ++i)
        {
            base.Add(BrushKeys[i], BrushValues[i]);
        }
    }
}

public class TileManager : MonoBehaviour
{
    public BuildingConfig River;
    public BuildingConfig TearDown;
    public BuildingConfig MudLand;
    public BuildingConfig UnOpenLand;
    public BuildingConfig DisableLand;
    //列表
    public BrushDictionary AllBrush = new BrushDictionary();
    /// <summary>
    /// Every cell is stored under the string "x,y". Get adds a disabled placeholder for any
    /// coordinate not yet present, so this map grows whenever code looks at cells beyond the loaded
    /// map.
    /// </summary>
    public Dictionary<string, TileGroup> AllTiles = new Dictionary<string, TileGroup>();
    /// <summary>
    /// Set to the reason for the latest refused config change, either here or in
    /// TileGroup.SetConfig.
    /// </summary>
    public TilemapBrushError Error;
    public List<RoleUnit> AllRoles = new List<RoleUnit>();
    /// <summary>
    /// "x,y" keys of cells waiting to be redrawn. Config setters fill it and RefreshTiles draws it;
    /// it is kept when RefreshTiles is called with false, so ClearDraw can later revert those
    /// cells.
    /// </summary>
    public HashSet<string> Changes = new HashSet<string>();

    private void Awake()
    {
        TilemapInterface.I.TileManager = this;
    }

    /// <summary>
    /// Order matters: configs and brushes must be loaded before any cell is drawn, and base land is
    /// laid before saved designs so design floors and roads overwrite it. Every SetConfig call on
    /// the way only queues cells in Changes; the single RefreshTiles call near the end draws them
    /// all.
    /// </summary>
    private void Start()
    {
        if (ConfigModel<BuildingConfig>.Datas.Count == 0)
        {
            ConfigLoader.LoadFromJson(false);
        }
        AllBrush.Refresh();

        var mapdata = Loader.GetJsonData(PathInfo.GameVELDEBEXMapFile, true);
        TilePosition.BoxHeight = mapdata["boxHeight"].ToInt();
        TilePosition.BoxWidth = mapdata["boxWidth"].ToInt();
        TilePosition.BoxOffset = new Vector2((float)mapdata["boxOffsetX"].ToInt(), (float)mapdata["boxOffsetY"].ToInt());
        var items = mapdata["items"].ToArray();
        MudLand = ConfigModel<BuildingConfig>.Get(100003, true);
        River = ConfigModel<BuildingConfig>.Get(100004, true);
        TearDown = ConfigModel<BuildingConfig>.Get(100005, true);
        UnOpenLand = ConfigModel<BuildingConfig>.Get(100007, true);
        DisableLand = ConfigModel<BuildingConfig>.Get(100008, true);
        List<TileGroup> zerolist = new List<TileGroup>();
        // SetConfig runs before the cell is stored. Through AddChanged and Get it inserts a
        // placeholder under the same key, which the assignment below then replaces with this real
        // group.
        foreach (var item in items)
        {
            var data = TileGroup.Create(this, item);
            if (!data.Enabled)
            {
                data.SetConfig(DisableLand, 0, false);
                zerolist.Add(data);
            }
            else if (data.OpenLevel < TownModel.User.level)
            {
                data.SetConfig(MudLand, 0, false);
            }
            else
            {
                data.SetConfig(UnOpenLand, 0, false);
            }
            AllTiles[data.Pos.x + "," + data.Pos.y] = data;
        }
        // A disabled cell with any enabled cell in its 3x3 neighbourhood becomes an edge drawn as
        // unopened land. Neighbours outside the map come back as disabled placeholders and never
        // count. The inner break leaves the y loop and found stops the x loop.
        foreach (var item in zerolist)
        {
            bool found = false;
            for (int x = -1; x <= 1 && !found; ++x)
            {
                for (int y = -1; y <= 1; ++y)
                {
                    var cell = Get(item.Pos.x + x, item.Pos.y + y);
                    if (cell.Enabled)
                    {
                        item.IsEdge = true;
                        item.SetConfig(UnOpenLand, 0, true);
                        found = true;
                        break;
                    }
                }
            }
        }
        //建筑等
        foreach (var kv in TownModel.User.designs)
        {
            foreach (var kv1 in kv.Value)
            {
                var floor_id = kv1.Value.floor_id;
                if (floor_id == 0)
                {
                    continue;
                }
                var floorCfg = ConfigModel<BuildingConfig>.Get(floor_id, true);
                SetConfig(kv.Key, kv1.Key, floorCfg, false);
                var road_id = kv1.Value.road_id;
                if (road_id == 0)
                {
                    continue;
                }
                var roadCfg = ConfigModel<BuildingConfig>.Get(road_id, true);
                var cell = Get(kv.Key, kv1.Key);
                cell.SetConfig(roadCfg, roadCfg.layer_id, false);
                // Direction is stored as an integer and padded back to four digits, e.g. 101
                // becomes "0101", which FromString reads as rightbottom and lefttop set.
                cell.Road.Direction = kv1.Value.direction.ToString("d4");
                cell.Road.near.FromString(cell.Road.Direction);
            }
        }
        foreach (var kv in UserModel<BuildingModel, BuildingConfig>.Datas)
        {
            var go = Loader.GetViewPrefab("Prefabs/Town/BuildingUnit", TilemapInterface.I.TilemapLayers.BuildingParent, null).GetComponent<BuildingUnit>();
            go.InitWithBuildData(kv.Value);
            go.HideHighlight();
            TilemapInterface.I.AllBuildings[kv.Value.id] = go;
            TilemapInterface.I.NeedSortBuilding = true;
        }
        this.RefreshTiles(true);
        //角色
        foreach (var kv in TownModel.User.roles)
        {
            var id = kv.Key;

            var nearestPos = TilemapInterface.I.MapMovePos();
            // Next() % 4 - 2 gives an offset from -2 to 1 on each axis. GetFree then moves the
            // role to the nearest buildable cell, and a role with no buildable cell at all is not
            // created.
            nearestPos.x += Utils.Rand.Next() % 4 - 2;
            nearestPos.y += Utils.Rand.Next() % 4 - 2;
            var aa = GetFree(nearestPos);
            if (aa != null)
            {
                AllRoles.Add(RoleUnit.Create(id.ToInt(), aa.Pos.x, aa.Pos.y));
            }
        }
    }
    /// <summary>
    /// Resets a cell to base land by the same rules as Start, except that an edge cell never gets
    /// mud.
    /// </summary>
    public void InitTile(TileGroup data)
    {
        if (!data.Enabled)
        {
            data.SetConfig(DisableLand, 0, false);
        }
        else if (data.OpenLevel < TownModel.User.level && !data.IsEdge)
        {
            data.SetConfig(MudLand, 0, false);
        }
        else
        {
            data.SetConfig(UnOpenLand, 0, false);
        }
    }
    /// <summary>
    /// Returns null for no config or disabled land, which callers treat as "draw nothing". The
    /// river always uses the full pattern "1111", so it never draws edge pieces. The lookup key is
    /// the resource's fg plus the pattern, e.g. fg "grass" with "1101" looks up "grass_1101".
    /// </summary>
    public TileBase GetBrush(BuildingConfig config, string key)
    {
        if (config == null || config == DisableLand)
        {
            return null;
        }
        if (config == River)
        {
            key = "1111";
        }
        ResourcesConfig resConfig = ConfigModel<ResourcesConfig>.Get(config.resource_id, true);
        var finger = resConfig.fg + "_" + key;
        if (AllBrush.ContainsKey(finger))
        {
            return AllBrush[finger];
        }
        Utils.LogError("Undefined Brush " + finger);
        return null;
    }
    public TileGroup Get(int x, int y)
    {
        var key = x + "," + y;
        return Get(key);
    }
    /// <summary>
    /// Linear scan over every stored cell for the buildable one nearest to pos by Euclidean
    /// distance. On a tie the first one met is kept, and null comes back when nothing is buildable
    /// within the starting limit.
    /// </summary>
    public TileGroup GetFree(Vector3Int pos)
    {
        float minDistance = 100000;
        TileGroup freePos = null;
        foreach (var kv in AllTiles)
        {
            if (kv.Value.CanBuild())
            {
                var far = (kv.Value.Pos - pos).magnitude;
                if (far < minDistance)
                {
                    minDistance = far;
                    freePos = kv.Value;
                }
            }
        }
        return freePos;
    }
    /// <summary>
    /// Never returns null. A missing key such as "3,-2" yields a new disabled group at (3,-2) with
    /// every floor slot set to disabled land. It is stored, so later lookups return the same
    /// object.
    /// </summary>
    public TileGroup Get(string key)
    {
        if (!AllTiles.ContainsKey(key))
        {
            var r = TileGroup.Create(this, null);
            var temp = key.Split(',');
            r.Pos.x = temp[0].ToInt();
            r.Pos.y = temp[1].ToInt();
            for (var i = 0; i < r.Floor.Length; ++i)
            {
                r.Floor[i].Config = DisableLand;
            }
            AllTiles[key] = r;
            return r;
        }
        return AllTiles[key];
    }
    /// <summary>
    /// Cells of the given open level become mud with neighbours marked too, so their edge brushes
    /// are redrawn in the same refresh.
    /// </summary>
    public void UnlockTiles(int level)
    {
        foreach (var kv in AllTiles)
        {
            if (kv.Value.OpenLevel == level)
            {
                kv.Value.SetConfig(MudLand, 0, true);
            }
        }
        this.RefreshTiles(true);
    }
    /// <summary>
    /// Integer mean of the positions of all cells at that level, e.g. cells (1,2) and (2,4) sum to
    /// (3,6) and give (1,3). z is summed but not divided.
    /// </summary>
    public Vector3Int GetTileByLevel(int level)
    {
        Vector3Int center = Vector3Int.zero;
        int sum = 0;
        foreach (var kv in AllTiles)
        {
            if (kv.Value.OpenLevel == level)
            {
                center += kv.Value.Pos;
                ++sum;
            }
        }
        center.x /= sum;
        center.y /= sum;
        return center;
    }

    /// <summary>
    /// The Get call is kept for its side effect of creating a placeholder for a coordinate not yet
    /// in AllTiles.
    /// </summary>
    public void AddChanged(int x, int y)
    {
        var data = Get(x, y);
        Changes.Add(x + "," + y);
    }
    /// <summary>
    /// Redraws every queued cell. Iterating Changes rather than AllTiles is what lets the neighbour
    /// lookups inside Refresh add placeholders without breaking the loop.
    /// </summary>
    public void RefreshTiles(bool clear)
    {
        var tilemap = GetComponent<TilemapLayers>();
        foreach (var key in Changes)
        {
            TileGroup item;
            if (!AllTiles.ContainsKey(key))
            {
                item = TileGroup.Create(this, null);
                var temp = key.Split(',');
                item.Pos.x = temp[0].ToInt();
                item.Pos.y = temp[1].ToInt();
                for (var i = 0; i < item.Floor.Length; ++i)
                {
                    item.Floor[i].Config = DisableLand;
                }
                AllTiles[key] = item;
            }
            else
            {
                item = AllTiles[key];
            }
            item.Refresh(tilemap);
        }
        if (clear)
        {
            Changes.Clear();
        }
    }

    /// <summary>
    /// Reverts each queued cell to its saved design. Changes is left as is, so a following
    /// RefreshTiles draws the reverted state.
    /// </summary>
    public void ClearDraw()
    {
        foreach(var kv in Changes)
        {
            if(AllTiles.ContainsKey(kv))
            {
                var tile = Get(kv);
                tile.ResetFromTileExtra();
            }
        }
    }

    /// <summary>
    /// Entry point for painting by coordinate. Disabled cells, including placeholders, are refused
    /// with TileOutside. The config's layer_id picks floor, road or building handling.
    /// </summary>
    public bool SetConfig(int x, int y, BuildingConfig cfg, bool expend = false)
    {
        var cell = Get(x, y);
        if (cell != null && cell.Enabled)
        {
            return cell.SetConfig(cfg, cfg.layer_id, expend);
        }
        Error = TilemapBrushError.TileOutside;
        return false;
    }
}

public class TileGroup
{
    private TileManager _manager;
    /// <summary>
    /// The setter passes the manager down to the road, building and every floor slot, because their
    /// setters call back into it to queue redraws.
    /// </summary>
    public TileManager Manager
    {
        get { return _manager; }
        set { _manager = Road.Manager = Build.Manager = value; for (var i = 0; i < Floor.Length; ++i) { Floor[i].Manager = value; } }
    }
    public Vector3Int Pos;
    private string _key;
    /// <summary>
    /// Built on first read and cached, so it keeps the position the group had at that moment.
    /// </summary>
    public string Key
    {
        get
        {
            if (string.IsNullOrEmpty(_key))
            {
                _key = Pos.x + "," + Pos.y;
            }
            return _key;
        }
    }
    public BuildingModel Model; //保存建筑数据
    public bool Changed = false;
    /// <summary>
    /// Six floor slots, indexed by a config's sort_id. Slot 0 holds the river and slot 1 the mud
    /// base; slots 2 to 5 take other floor configs.
    /// </summary>
    public TileFloorData[] Floor = new TileFloorData[6] { new TileFloorData(), new TileFloorData(), new TileFloorData(), new TileFloorData(), new TileFloorData(), new TileFloorData() };
    public TileRoadData Road = new TileRoadData();
    public TileBuildData Build = new TileBuildData();
    public bool Enabled = false;
    public int OpenLevel = 0;

    /// <summary>
    /// Saved form of the floor: the build_id of the topmost filled slot, or 0 when every slot is
    /// empty.
    /// </summary>
    public int FloorJson
    {
        get
        {
            var cfg = FloorConfig;

            if (cfg == null)
            {
                return 0;
            }
            return cfg.build_id;
        }
    }
    /// <summary>
    /// Saved form of the road as a two-element array of build_id and direction. Direction "0101" is
    /// parsed as the number 101. With no road, or a config whose build_id is 100005, it is [0, 0].
    /// </summary>
    public JsonData RoadJson
    {
        get
        {
            var r = new JsonData(LitJson.JsonType.Array);
            if (Road.Config == null || Road.Config.build_id == 100005)
            {
                r.Add(0);
                r.Add(0);
            }
            else
            {
                r.Add(Road.Config.build_id);
                r.Add(Road.Direction.ToInt());
            }
            return r;
        }
    }
    public string BuildJson
    {
        get
        {
            if(Build.Building != null && Build.Building.Model!=null)
            {
                return Build.Building.Model.id;
            }
            return "0";
        }
    }
    /// <summary>
    /// Scratch set reused during Refresh to collect which tilemap layers received a tile.
    /// </summary>
    private HashSet<int> sortids = new HashSet<int>();
    public TileGroup()
    {
        Road.Group = Build.Group = this;
        for(int i=0;i<Floor.Length;++i)
        {
            Floor[i].Group = this;
        }
    }

    public bool IsOpen
    {
        get
        {
            if(Enabled && OpenLevel < TownModel.User.level)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsEdge = false;
    /// <summary>
    /// Highest-numbered filled slot wins, so a slot 2 to 5 config hides the mud in slot 1.
    /// </summary>
    public BuildingConfig FloorConfig
    {
        get
        {
            for (var i = Floor.Length - 1; i >= 0; --i)
            {
                if (Floor[i].Config != null)
                {
                    return Floor[i].Config;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// 静态方法
    /// </summary>
    public static TileGroup Create(TileManager manager, JsonData d)
    {
        TileGroup r = new TileGroup();
        r.Manager = manager;
        if (d == null)
        {
            r.Enabled = false;
            r.OpenLevel = -1;
        }
        else
        {
            r.Pos.x = d["x"].ToInt();
            r.Pos.y = d["y"].ToInt();
            r.Enabled = d["enabled"].ToBool();
            r.OpenLevel = d["group"].ToInt();
        }
        return r;
    }

    /// <summary>
    /// Roads need a real floor that is not river, disabled or unopened land, and no blocking
    /// building.
    /// </summary>
    public bool CanRoad()
    {
        var cfg = FloorConfig;
        if(cfg == null || cfg == Manager.River || cfg == Manager.DisableLand || cfg == Manager.UnOpenLand)
        {
            return false;
        }
        if(Build.Config != null && Build.Config.block == 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Building needs everything a road needs, plus no blocking road on the cell.
    /// </summary>
    public bool CanBuild()
    {
        if (!CanRoad())
        {
            return false;
        }
        if (Road.Config != null && Road.Config.block == 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Restores floor and road from the user's saved design for this cell. With no saved floor the
    /// base land comes back; with no saved road the road is cleared and all four links are dropped.
    /// </summary>
    public void ResetFromTileExtra()
    {
        TileExtra curTile = null;
        if (TownModel.User.designs.ContainsKey(Pos.x) && TownModel.User.designs[Pos.x].ContainsKey(Pos.y))
        {
            curTile = TownModel.User.designs[Pos.x][Pos.y];
        }
        if (curTile == null || curTile.floor_id == 0)
        {
            TilemapInterface.I.TileManager.InitTile(this);
        }
        else
        {
            var floorCfg = ConfigModel<BuildingConfig>.Get(curTile.floor_id, true);
            SetConfig(floorCfg, floorCfg.layer_id, false);
        }
        if (curTile == null || curTile.road_id == 0)
        {
            Road.SetConfig(null, false);
            Road.Direction = "0000";
            Road.near.FromString(Road.Direction);
        }
        else
        {
            var roadCfg = ConfigModel<BuildingConfig>.Get(curTile.road_id, true);
            SetConfig(roadCfg, roadCfg.layer_id, false);
            Road.Direction = curTile.direction.ToString("d4");
            Road.near.FromString(Road.Direction);
        }
    }

    /// <summary>
    /// Layer 0 changes floors, layer 1 changes the road, layer 2 is accepted with no change, and
    /// any other layer returns false. A river needs an open cell with no blocking road or building.
    /// Disabled land empties every slot. Any other floor puts mud in slot 1 and the config in the
    /// slot matching its sort_id, clearing the rest of slots 2 to 5. A config whose sort_id is not
    /// 2 to 5 therefore leaves only mud there.
    /// </summary>
    public bool SetConfig(BuildingConfig cfg, int layer, bool expend = false)
    {
        switch (layer)
        {
            case 0:
                {
                    if (cfg == Manager.River)
                    {
                        if (Road.IsBlock() || Build.IsBlock() || !IsOpen)
                        {
                            Manager.Error = TilemapBrushError.RiverBlock;
                            return false;
                        }
                        Floor[0].SetConfig(Manager.River, expend);
                        for (var i = 1; i < Floor.Length; ++i)
                        {
                            Floor[i].SetConfig(null, expend);
                        }
                        return true;
                    }
                    if (cfg == Manager.DisableLand)
                    {
                        for (var i = 0; i < Floor.Length; ++i)
                        {
                            Floor[i].SetConfig(null, expend);
                        }
                        return true;
                    }
                    Floor[1].SetConfig(Manager.MudLand, expend);
                    for (var i = 2; i < Floor.Length; ++i)
                    {
                        if (i == cfg.sort_id)
                        {
                            Floor[i].SetConfig(cfg, expend);
                        }
                        else
                        {
                            Floor[i].SetConfig(null, expend);
                        }
                    }
                    return true;
                }
            case 1:
                return Road.SetConfig(cfg, expend);
            case 2:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Samples this cell and the cells at (x+1,y), (x+1,y+1) and (x,y+1), so each drawn tile
    /// depends on this 2x2 block. Layers that got no floor tile are cleared, and only then is the
    /// road drawn, so the clearing cannot erase the road tile.
    /// </summary>
    public void Refresh(TilemapLayers tilemap)
    {
        var front = Manager.Get(Pos.x, Pos.y);
        var top = Manager.Get(Pos.x + 1, Pos.y);
        var bottom = Manager.Get(Pos.x + 1, Pos.y + 1);
        var left = Manager.Get(Pos.x, Pos.y + 1);
        for (var i = 0; i < Floor.Length; ++i)
        {
            Floor[i].Refresh(tilemap, new BuildingConfig[] { front.Floor[i].Config, top.Floor[i].Config, bottom.Floor[i].Config, left.Floor[i].Config}, sortids);
        }
        for (var i = 0; i < tilemap.Layers.Count; ++i )
        {
            if(!sortids.Contains(i))
            {
                tilemap.Layers[i].SetTile(Pos, null);
            }
        }
        sortids.Clear();
        Road.Refresh(tilemap, null, sortids);
    }
    /// <summary>
    /// Appends a link step. When last is given, its newest link must exist, because its NextGroup
    /// is pointed at this group.
    /// </summary>
    public void LinkRoad(TileGroup last)
    {
        TileRoadLink newLink = new TileRoadLink();
        newLink.LastGroup = last;
        if (last != null)
        {
            last.Road.Links.Last.Value.NextGroup = this;
        }
        Road.Links.AddLast(newLink);
    }
    /// <summary>
    /// Undoes the newest link and unhooks the previous group from it. Needs at least one link; once
    /// none are left the cell returns to its saved design.
    /// </summary>
    public void RemoveRoad()
    {
        TileGroup lastGroup = Road.Links.Last.Value.LastGroup;
        if (lastGroup != null)
        {
            lastGroup.Road.Links.Last.Value.NextGroup = null;
        }
        Road.Links.RemoveLast();
        if (Road.Links.Count == 0)
        {
            ResetFromTileExtra();
        }
    }
}

public class TileData
{
    public TileManager Manager;
    public TileGroup Group;
    public BuildingConfig Config;
    public bool Changed = false;
    /// <summary>
    /// Base defaults: accept any config and report blocking.
    /// </summary>
    public virtual bool SetConfig(BuildingConfig cfg, bool expend = false)
    {
        return true;
    }
    public virtual bool IsBlock()
    {
        return true;
    }
    public virtual void Refresh(TilemapLayers tilemap, BuildingConfig[] cfgs, HashSet<int> changed_sortIds)
    {
    }
}
public class TileFloorData : TileData
{
    public override bool IsBlock()
    {
        return Config == Manager.River;
    }

    /// <summary>
    /// A new config queues this cell. With expend, all eight surrounding cells are queued as well,
    /// since their edge brushes read this cell. Setting the same config again queues nothing but
    /// still reports success.
    /// </summary>
    public override bool SetConfig(BuildingConfig cfg, bool expend = false)
    {
        if (Config != cfg)
        {
            Config = cfg;
            Manager.AddChanged(Group.Pos.x, Group.Pos.y);
            if (expend)
            {
                Manager.AddChanged(Group.Pos.x, Group.Pos.y + 1);
                Manager.AddChanged(Group.Pos.x + 1, Group.Pos.y);
                Manager.AddChanged(Group.Pos.x, Group.Pos.y - 1);
                Manager.AddChanged(Group.Pos.x - 1, Group.Pos.y);
                Manager.AddChanged(Group.Pos.x + 1, Group.Pos.y + 1);
                Manager.AddChanged(Group.Pos.x + 1, Group.Pos.y - 1);
                Manager.AddChanged(Group.Pos.x - 1, Group.Pos.y - 1);
                Manager.AddChanged(Group.Pos.x - 1, Group.Pos.y + 1);
            }
            return true;
        }
        return true;
    }
    /// <summary>
    /// For each of the four sampled configs, the pattern marks with "1" which samples share it. For
    /// example, samples [A, A, B, A] give "1101" for A and "0010" for B. Each brush goes on the
    /// layer named by the config's sort_id, not on the slot index, and null or unknown brushes are
    /// skipped.
    /// </summary>
    public override void Refresh(TilemapLayers tilemap, BuildingConfig[] cfgs, HashSet<int> changed_sortIds)
    {
        for (var i = 0; i < cfgs.Length; ++i)
        {
            var config = cfgs[i];
            var finger = string.Empty;
            finger += config == cfgs[0] ? "1" : "0";
            finger += config == cfgs[1] ? "1" : "0";
            finger += config == cfgs[2] ? "1" : "0";
            finger += config == cfgs[3] ? "1" : "0";
            TileBase brush = Manager.GetBrush(config, finger);
            if (brush == null)
            {
                continue;
            }
            var layer = tilemap.Layers[config.sort_id];
            layer.SetTile(Group.Pos, brush);
            changed_sortIds.Add(config.sort_id);
        }
    }
}
public class TileRoadLink
{
    public TileGroup LastGroup;
    public TileGroup NextGroup;
}
public class NearData
{
    public bool lefttop = false;
    public bool righttop = false;
    public bool leftbottom = false;
    public bool rightbottom = false;
    public void Clone(NearData near)
    {
        lefttop = near.lefttop;
        righttop = near.righttop;
        leftbottom = near.leftbottom;
        rightbottom = near.rightbottom;
    }
    /// <summary>
    /// Needs at least four characters, read in the order leftbottom, rightbottom, righttop,
    /// lefttop, the same order ToString writes.
    /// </summary>
    public void FromString(string direction)
    {
        leftbottom = direction[0] == '1';
        rightbottom = direction[1] == '1';
        righttop = direction[2] == '1';
        lefttop = direction[3] == '1';
    }
    public override string ToString()
    {
        var r = string.Empty;
        r += leftbottom ? "1" : "0";
        r += rightbottom ? "1" : "0";
        r += righttop ? "1" : "0";
        r += lefttop ? "1" : "0";
        return r;
    }
}
public class BuildingData
{
    public GameObject Object;
    public BuildingConfig Config;
    public void Destroy()
    {
        if (Object != null)
        {
            UnityEngine.Object.Destroy(Object);
        }
        Config = null;
    }
    /// <summary>
    /// The key is passed to the BuildingIcon and the object is moved to the tile's position.
    /// Nothing happens while no object exists.
    /// </summary>
    public void SetTilePos(Vector3Int tilepos, string key)
    {
        if (Object != null)
        {
            Object.GetComponent<BuildingIcon>().SetId(key);
            Object.transform.localPosition = TilemapInterface.I.TilemapLayers.GetPosByTilePos(tilepos, 7);
        }
    }
}
public class TileRoadData : TileData
{
    private bool _showHighlight = false;
    public bool ShowHighlight
    {
        get { return _showHighlight; }
        // Toggles the wall's "Highlight" child when a wall object exists; the value is stored
        // either way, so it can be reapplied to a wall object created later.
        set
        {
            _showHighlight = value;
            if (Wall.Object != null)
            {
                if (value)
                {
                    Wall.Object.transform.Find("Highlight").SetActiveEx(true);
                }
                else
                {
                    Wall.Object.transform.Find("Highlight").SetActiveEx(false);
                }
            }
        }
    }
    /// <summary>
    /// Chain of link steps for this cell, in order of placement; see TileGroup.LinkRoad and
    /// RemoveRoad.
    /// </summary>
    public LinkedList<TileRoadLink> Links = new LinkedList<TileRoadLink>();
    public string Direction;
    public NearData near = new NearData();

    public BuildingData Wall = new BuildingData();

    public override bool IsBlock()
    {
        return Config != null && Config.block == 1;
    }
    /// <summary>
    /// Always replaces the config and queues this cell. With expend, the four side neighbours are
    /// queued too, since their road patterns depend on this cell.
    /// </summary>
    public override bool SetConfig(BuildingConfig cfg, bool expend = false)
    {
        Config = cfg;
        Manager.AddChanged(Group.Pos.x, Group.Pos.y);
        if (expend)
        {
            Manager.AddChanged(Group.Pos.x, Group.Pos.y + 1);
            Manager.AddChanged(Group.Pos.x + 1, Group.Pos.y);
            Manager.AddChanged(Group.Pos.x, Group.Pos.y - 1);
            Manager.AddChanged(Group.Pos.x - 1, Group.Pos.y);
        }
        return true;
    }

    /// <summary>
    /// Sets the matching flag on both cells when next is a side neighbour. For example, next at (x,
    /// y-1) sets rightbottom here and lefttop there. Diagonal or distant cells change nothing.
    /// </summary>
    public void LinkRoad(TileGroup next)
    {
        TileGroup front = Group;
        //两向引用置位
        if (front.Pos.x == next.Pos.x)
        {
            if (front.Pos.y == next.Pos.y + 1)
            {
                front.Road.near.rightbottom = true;
                next.Road.near.lefttop = true;
            }
            else if (front.Pos.y == next.Pos.y - 1)
            {
                front.Road.near.lefttop = true;
                next.Road.near.rightbottom = true;
            }
        }
        else if (front.Pos.y == next.Pos.y)
        {
            if (front.Pos.x == next.Pos.x + 1)
            {
                front.Road.near.leftbottom = true;
                next.Road.near.righttop = true;
            }
            else if (front.Pos.x == next.Pos.x - 1)
            {
                front.Road.near.righttop = true;
                next.Road.near.leftbottom = true;
            }
        }
    }
    /// <summary>
    /// Mirror of LinkRoad that clears the same pair of flags.
    /// </summary>
    public void UnlinkRoad(TileGroup next)
    {
        TileGroup front = Group;
        if (front.Pos.x == next.Pos.x)
        {
            if (front.Pos.y == next.Pos.y + 1)
            {
                front.Road.near.rightbottom = false;
                next.Road.near.lefttop = false;
            }
            else if (front.Pos.y == next.Pos.y - 1)
            {
                front.Road.near.lefttop = false;
                next.Road.near.rightbottom = false;
            }
        }
        else if (front.Pos.y == next.Pos.y)
        {
            if (front.Pos.x == next.Pos.x + 1)
            {
                front.Road.near.leftbottom = false;
                next.Road.near.righttop = false;
            }
            else if (front.Pos.x == next.Pos.x - 1)
            {
                front.Road.near.righttop = false;
                next.Road.near.leftbottom = false;
            }
        }
    }
    //当一个节点被移除
    public void UpdateRoadNear()
    {
        // The local names do not match the flags they clear: the cell at y-1 pairs with this
        // cell's rightbottom, as in LinkRoad. Each side whose road config differs from this one
        // has the flags on both cells cleared.
        var lefttop = Manager.Get(Group.Pos.x, Group.Pos.y - 1);
        var righttop = Manager.Get(Group.Pos.x - 1, Group.Pos.y);
        var leftbottom = Manager.Get(Group.Pos.x, Group.Pos.y + 1);
        var rightbottom = Manager.Get(Group.Pos.x + 1, Group.Pos.y);
        if (lefttop.Road.Config != Config)
        {
            lefttop.Road.near.lefttop = false;
            near.rightbottom = false;
        }
        if (righttop.Road.Config != Config)
        {
            righttop.Road.near.righttop = false;
            near.leftbottom = false;
        }
        if (leftbottom.Road.Config != Config)
        {
            leftbottom.Road.near.rightbottom = false;
            near.lefttop = false;
        }
        if (rightbottom.Road.Config != Config)
        {
            rightbottom.Road.near.leftbottom = false;
            near.righttop = false;
        }
    }
    public override void Refresh(TilemapLayers tilemap, BuildingConfig[] cfgs, HashSet<int> changed_sortIds)
    {
        // No road, or the TearDown config, empties road layer 6 and removes any wall object.
        if (Config == null || Config == Manager.TearDown)
        {
            var layer = tilemap.Layers[6];
            layer.SetTile(Group.Pos, null);
            Wall.Destroy();
            return;
        }
        // sort_id 7 roads are drawn as wall objects, not tiles. Their key is "00" plus the
        // righttop and lefttop flags, e.g. only lefttop gives "0001". A wall of the same config is
        // only moved and rekeyed.
        if (Config.sort_id == 7)
        {
            var layer = tilemap.Layers[6];
            layer.SetTile(Group.Pos, null);
            if (Wall.Config != null)
            {
                if (Wall.Config == Config)
                {
                    Direction = "00";
                    Direction += near.righttop ? "1" : "0";
                    Direction += near.lefttop ? "1" : "0";
                    Wall.SetTilePos(Group.Pos, Direction);
                    return;
                }
                else
                {
                    Wall.Destroy();
                }
            }
            Wall.Config = Config;
            // The object arrives later through a callback. If Wall.Config was cleared in the
            // meantime, the new object is destroyed at once. Otherwise it replaces the old one,
            // and the self-assignment reapplies the highlight state to it.
            Config.AddBuild(tilemap.BuildingParent, (obj) =>
            {
                if (Wall.Config == null)
                {
                    Wall.Object = obj as GameObject;
                    Wall.Destroy();
                    return;
                }
                Wall.Destroy();
                Wall.Object = obj as GameObject;
                this.ShowHighlight = this.ShowHighlight;
                Direction = "00";
                Direction += near.righttop ? "1" : "0";
                Direction += near.lefttop ? "1" : "0";
                Wall.SetTilePos(Group.Pos, Direction);
            });
            return;
        }
        Wall.Destroy();
        Direction = string.Empty;
        Direction += near.leftbottom ? "1" : "0";
        Direction += near.rightbottom ? "1" : "0";
        Direction += near.righttop ? "1" : "0";
        Direction += near.lefttop ? "1" : "0";
        // One-sided patterns are widened to straight pieces, e.g. only rightbottom gives "0100",
        // which is drawn as "0101". This needs brushes only for the straight piece, not for each
        // single end.
        if (Direction == "0100" || Direction == "0001")
        {
            Direction = "0101";
        }
        if (Direction == "1000" || Direction == "0010")
        {
            Direction = "1010";
        }
        TileBase brush = Manager.GetBrush(Config, Direction);
        var layer2 = tilemap.Layers[Config.sort_id];
        layer2.SetTile(Group.Pos, brush);
    }
}
public class TileBuildData : TileData
{
    public TileGroup Origin;
    public bool IsOrigin = false;
    public BuildingUnit Building;
    public bool IsLeft = true;
    /// <summary>
    /// Any building config on the cell blocks it, whether the cell is the origin or only covered by
    /// the footprint.
    /// </summary>
    public override bool IsBlock()
    {
        return Config != null;
    }
    /// <summary>
    /// Clears the building from every cell of a footprint that starts at this cell and grows in +x
    /// and +y. The size comes from the placed unit, or else from the config. When IsLeft is false
    /// the config's size is swapped, e.g. Space [2,3] clears 3 by 2.
    /// </summary>
    public void Clear()
    {
        Vector2Int oldspace = Vector2Int.zero;
        if (Building != null)
        {
            oldspace = Building.Space;
        }
        else if (Config != null)
        {
            if(IsLeft)
            {
                oldspace = new Vector2Int(Config.Space[0], Config.Space[1]);
            }
            else
            {
                oldspace = new Vector2Int(Config.Space[1], Config.Space[0]);
            }
        }
        for (var i = 0; i < oldspace.x; ++i)
        {
            for (var j = 0; j < oldspace.y; ++j)
            {
                var cur = Manager.Get(Group.Pos.x + i, Group.Pos.y + j);
                if (cur != null)
                {
                    cur.Build.Building = null;
                    cur.Build.Config = null;
                }
            }
        }
    }
    /// <summary>
    /// 执行建造(这个方法需要调用Clear)
    /// </summary>
    public void ExpendBuild(BuildingUnit building)
    {
        // Every covered cell points to this group as its origin and takes the building config.
        // Only the (0,0) cell keeps the unit and is flagged as origin.
        for (var i = 0; i < building.Space.x; ++i)
        {
            for (var j = 0; j < building.Space.y; ++j)
            {
                var extend_tile = TilemapInterface.I.TileManager.Get(Group.Pos.x + i, Group.Pos.y + j);
                extend_tile.Build.IsOrigin = false;
                extend_tile.Build.Origin = Group;
                extend_tile.Build.Config = building.Config;
                if (i == 0 && j == 0)
                {
                    extend_tile.Build.Building = building;
                    extend_tile.Build.IsOrigin = true;
                }
            }
        }
    }
}
