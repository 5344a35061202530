/*
 * Builds and maintains the town's tile grid. Manager.Init reads the map JSON, and CreateTile turns
 * each item into a TileData stored under an "x,y" key, applies the user's saved floor and road
 * data, and marks locked tiles that touch unlocked ones as edges. It then stamps building
 * footprints, calls Create on every tile and places roles. TileData.Create rebuilds the tile's
 * object, then UpdateFloor picks floor art from the 2x2 block the tile forms with its +X, +Y and
 * +X+Y neighbours, and UpdateRoad picks a road or wall piece from four direction flags. Manager's
 * static collections are shared by all these calls, and Clear empties them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;

namespace Tile
{
    //道路数据
    public class RoadLink
    {
        public RoadLink First; //头节点
        public TileData Tile;
        public RoadLink Last; //尾节点
        public RoadLink Next;
        public BuildingConfig Road;

        /// <summary>
        /// The four flags name a neighbour by its offset: x1y0 is (X+1,Y), x_1y0 is (X-1,Y), x0y1
        /// is (X,Y+1) and x0y_1 is (X,Y-1). SetLink and FloorData.SetRoad both read them this way.
        /// </summary>
        public bool x1y0;

        public bool x_1y0;

        public bool x0y1;

        public bool x0y_1;

        /// <summary>
        /// 传入的格子是否与当前格子相邻
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        public bool IsNear(TileData tile)
        {
            // Only the four orthogonal neighbours at distance one count. For Tile (3,4), (4,4)
            // gives true, but the diagonal (4,5) passes the first X test, fails the Y==0 check,
            // fails the second block and gives false; the same tile also gives false.
            if (tile.X - Tile.X == 1 || tile.X - Tile.X == -1)
            {
                if (tile.Y - Tile.Y == 0)
                {
                    return true;
                }
            }
            if (tile.Y - Tile.Y == 1 || tile.Y - Tile.Y == -1)
            {
                if (tile.X - Tile.X == 0)
                {
                    return true;
                }
            }
            return false;
        }

        //和其他节点建立连接
        public void SetLink(RoadLink near, bool v)
        {
            // The flag is set on both nodes so the pair stays symmetric. If near is at (X+1,Y),
            // this node gets x1y0 and near gets x_1y0, and v=false unlinks both. Diagonal or
            // distant nodes change nothing.
            if (near.Tile.Y - Tile.Y == 0)
            {
                if (near.Tile.X - Tile.X == 1)
                {
                    near.x_1y0 = v;
                    x1y0 = v;
                }
                else if (near.Tile.X - Tile.X == -1)
                {
                    near.x1y0 = v;
                    x_1y0 = v;
                }
                return;
            }

            if (near.Tile.X - Tile.X == 0)
            {
                if (near.Tile.Y - Tile.Y == 1)
                {
                    near.x0y_1 = v;
                    x0y1 = v;
                }
                else if (near.Tile.Y - Tile.Y == -1)
                {
                    near.x0y1 = v;
                    x0y_1 = v;
                }
                return;
            }
        }
    }

    //路面单元
    public class FloorData
    {
        /// <summary>
        /// Holds one unit per SortId. CreateUnit overwrites the entry keyed by the config's
        /// sort_id, so a later piece on the same layer replaces the earlier entry.
        /// </summary>
        public Dictionary<TileUnit.SortId, TileUnit> Layers = new Dictionary<TileUnit.SortId, TileUnit>();
        public TileData Tile;
        /// <summary>
        /// Static, so it is shared by every FloorData. SetFloor loads it lazily from config 100003,
        /// the same id TileData uses as its default Floor, and the private SetFloor compares
        /// corners against it.
        /// </summary>
        private static BuildingConfig BaseFloor;

        public void ClearFloor()
        {
            // Only SortId values 0 to 7 are visited, so ClearFloor and HideOutside touch only
            // layers whose ids fall in that range.
            for (var i = 0; i <= 7; i++)
            {
                if (Layers.ContainsKey((TileUnit.SortId) i))
                {
                    TileUnit.ClearOne(Layers[(TileUnit.SortId) i]);
                    Layers.Remove((TileUnit.SortId) i);
                }
            }
        }

        //清除道路
        public void ClearRoad()
        {
            // Removes only the 小道 and 建筑 layers and leaves the floor layers in place.
            if (Layers.ContainsKey(TileUnit.SortId.小道))
            {
                TileUnit.ClearOne(Layers[TileUnit.SortId.小道]);
                Layers.Remove(TileUnit.SortId.小道);
            }
            if (Layers.ContainsKey(TileUnit.SortId.建筑))
            {
                TileUnit.ClearOne(Layers[TileUnit.SortId.建筑]);
                Layers.Remove(TileUnit.SortId.建筑);
            }
        }

        //设置道路样式,参数：当前道路样式，当前道路的四个方向（比如相邻），合并的道路节点
        public void SetRoad(RoadConfig road, List<RoadLink> links)
        {
            // Units at this tile's coordinates are cleared first. The matching Layers entries are
            // then replaced by CreateUnit or removed by ClearRoad below.
            TileUnit.ClearOne(Tile.X, Tile.Y, TileUnit.SortId.小道);
            TileUnit.ClearOne(Tile.X, Tile.Y, TileUnit.SortId.建筑);
            // A road_id of 0 means the tile has no road of its own, but a pending link's Road can
            // still supply a config in the loop below.
            var roadConfig = road.road_id == 0 ? null : ConfigModel<BuildingConfig>.Get(road.road_id);
            //当前道路样式的四个方向
            bool[] solt = {road.x1y0, road.x_1y0, road.x0y1, road.x0y_1};
            foreach (var roadLink in links)
            {
                if (roadLink.x1y0)
                {
                    solt[0] = true;
                }
                if (roadLink.x_1y0)
                {
                    solt[1] = true;
                }
                if (roadLink.x0y1)
                {
                    solt[2] = true;
                }
                if (roadLink.x0y_1)
                {
                    solt[3] = true;
                }
                if (roadLink.Road != null)
                {
                    roadConfig = roadLink.Road;
                }
            }
            if (roadConfig == null)
            {
                ClearRoad();
            }
            else
            {
                // Walls look only at the +X and +Y sides. For example, +X and +Y give piece 3, +Y
                // alone gives 2, +X alone gives 1, and neither gives 0; the -X and -Y sides are
                // ignored.
                if (roadConfig.BuildType == BuildingType.Wall)
                {
                    UI.IsSorted = true;
                    if (solt[0] && solt[2])
                    {
                        CreateUnit(roadConfig, 3);
                    }
                    else if (solt[2])
                    {
                        CreateUnit(roadConfig, 2);
                    }
                    else if (solt[0])
                    {
                        CreateUnit(roadConfig, 1);
                    } 
                    else
                    {
                        CreateUnit(roadConfig, 0);
                    }
                } 
                else
                {
                    //判断使用十字路还是直线道路
                    if (solt[0] && solt[1] && solt[2] && solt[3])
                    {
                        CreateUnit(roadConfig, 11); //十字路
                    }
                    else if (solt[0] && solt[1] && solt[2])
                    {
                        CreateUnit(roadConfig, 7); //三岔路
                    }
                    else if (solt[0] && solt[1] && solt[3])
                    {
                        CreateUnit(roadConfig, 9);
                    }
                    else if (solt[0] && solt[2] && solt[3])
                    {
                        CreateUnit(roadConfig, 10);
                    }
                    else if (solt[1] && solt[2] && solt[3])
                    {
                        CreateUnit(roadConfig, 8);
                    }
                    else if (solt[0] && solt[1])
                    {
                        CreateUnit(roadConfig, 2); //直线路
                    }
                    else if (solt[0] && solt[2])
                    {
                        CreateUnit(roadConfig, 6);
                    }
                    else if (solt[0] && solt[3])
                    {
                        CreateUnit(roadConfig, 5);
                    }
                    else if (solt[1] && solt[2])
                    {
                        CreateUnit(roadConfig, 3);
                    }
                    else if (solt[1] && solt[3])
                    {
                        CreateUnit(roadConfig, 4);
                    }
                    else if (solt[2] && solt[3])
                    {
                        CreateUnit(roadConfig, 1);
                    }
                    else if (solt[2] || solt[3])
                    {
                        CreateUnit(roadConfig, 1);
                    }
                    else if (solt[0] || solt[1])
                    {
                        CreateUnit(roadConfig, 2);
                    }
                    else
                    {
                        CreateUnit(roadConfig, 0); //单个道路
                    }
                }

            }
        }

        /// <summary>
        /// v1 to v4 are this tile and its +X, +Y and +X+Y neighbours, as UpdateFloor passes them,
        /// and any of them may be null. Two passes follow. The first turns every BaseFloor corner
        /// to null and lays out the special floors. The second turns every present corner into
        /// BaseFloor and lays out the base layer. Each pass writes into Layers under its configs'
        /// sort_id.
        /// </summary>
        public void SetFloor(TileData v1, TileData v2, TileData v3, TileData v4)
        {
            if (BaseFloor == null)
            {
                BaseFloor = ConfigModel<BuildingConfig>.Get(100003);
            }
            TileUnit.Clear(Tile.X, Tile.Y, TileUnit.SortId.小道);
            var x0_y0 = TileData.GetFloorConfig(v1);
            var x1_y0 = TileData.GetFloorConfig(v2);
            var x0_y1 = TileData.GetFloorConfig(v3);
            var x1_y1 = TileData.GetFloorConfig(v4);
            SetFloor(x0_y0, x1_y0, x0_y1, x1_y1, false);
            SetFloor(x0_y0, x1_y0, x0_y1, x1_y1, true);
        }

        /// <summary>
        /// Corners are grouped with ==, and null equals null, so empty corners form their own
        /// group. Pieces whose config is null are skipped in the final loop.
        /// </summary>
        private void SetFloor(BuildingConfig x0_y0, BuildingConfig x1_y0, BuildingConfig x0_y1, BuildingConfig x1_y1,
            bool basefloor)
        {
            List<BuildingConfig> buildings = new List<BuildingConfig>();
            List<int> indexes = new List<int>();
            // In the base pass only presence matters. For corners (A,null,A,A) the pass yields
            // (Base,null,Base,Base), which matches case [3], so Base gets piece 12 and the null
            // corner's piece 2 is skipped.
            if (basefloor)
            {
                if (x0_y0 != null)
                {
                    x0_y0 = BaseFloor;
                }
                if (x1_y0 != null)
                {
                    x1_y0 = BaseFloor;
                }
                if (x0_y1 != null)
                {
                    x0_y1 = BaseFloor;
                }
                if (x1_y1 != null)
                {
                    x1_y1 = BaseFloor;
                }
            }
            else
            {
                if (x0_y0 == BaseFloor)
                {
                    x0_y0 = null;
                }
                if (x1_y0 == BaseFloor)
                {
                    x1_y0 = null;
                }
                if (x0_y1 == BaseFloor)
                {
                    x0_y1 = null;
                }
                if (x1_y1 == BaseFloor)
                {
                    x1_y1 = null;
                }
            }

            //[0]	A	A	A	A	(0,0)
            if (x0_y0 == x1_y0 && x0_y0 == x1_y1 && x0_y0 == x0_y1)
            {
                buildings.Add(x0_y0);
                indexes.Add(0);
            }
            //[1]	A	A	A	B	(0,1)
            else if (x0_y0 == x1_y0 && x0_y0 == x1_y1)
            {
                buildings.Add(x0_y0);
                indexes.Add(10);
                buildings.Add(x0_y1);
                indexes.Add(4);
            }
            //	[2]	A	A	B	A	(0,2)
            else if (x0_y0 == x1_y0 && x0_y0 == x0_y1)
            {
                buildings.Add(x0_y0);
                indexes.Add(11);
                buildings.Add(x1_y1);
                indexes.Add(1);
            }
            // [3]	A	B	A	A	(0,3)
            else if (x0_y0 == x0_y1 && x0_y0 == x1_y1)
            {
                buildings.Add(x0_y0);
                indexes.Add(12);
                buildings.Add(x1_y0);
                indexes.Add(2);
            }
            //[4]	B	B	A	A	(1,0)
            else if (x0_y0 == x1_y0)
            {
                buildings.Add(x0_y0);
                indexes.Add(7);
                if (x0_y1 == x1_y1)
                {
                    buildings.Add(x0_y1);
                    indexes.Add(5);
                }
                else
                {
                    buildings.Add(x0_y1);
                    indexes.Add(4);
                    buildings.Add(x1_y1);
                    indexes.Add(1);
                }
            }
            //	[5]	B	A	A	B	(1,1)
            else if (x0_y0 == x1_y1)
            {
                buildings.Add(x0_y0);
                indexes.Add(13);
                if (x1_y0 == x0_y1)
                {
                    buildings.Add(x1_y0);
                    indexes.Add(14);
                }
                else
                {
                    buildings.Add(x1_y0);
                    indexes.Add(2);
                    buildings.Add(x0_y1);
                    indexes.Add(4);
                }
            }
            // [6]	A	A	B	B	(1,2)
            else if (x0_y0 == x0_y1)
            {
                buildings.Add(x0_y0);
                indexes.Add(8);
                if (x1_y0 == x1_y1)
                {
                    buildings.Add(x1_y0);
                    indexes.Add(6);
                }
                else
                {
                    buildings.Add(x1_y1);
                    indexes.Add(1);
                    buildings.Add(x1_y0);
                    indexes.Add(2);
                }
            }
            //[7]	A	B	A	B	(1,3)
            else
            {
                buildings.Add(x0_y0);
                indexes.Add(3);
                if (x0_y1 == x1_y1 && x1_y0 == x0_y1)
                {
                    buildings.Add(x0_y1);
                    indexes.Add(9);
                }
                else if (x1_y0 == x1_y1)
                {
                    buildings.Add(x1_y0);
                    indexes.Add(6);
                    buildings.Add(x0_y1);
                    indexes.Add(4);
                }
                else if (x1_y0 == x0_y1)
                {
                    buildings.Add(x1_y0);
                    indexes.Add(14);
                    buildings.Add(x1_y1);
                    indexes.Add(1);
                }
                else if (x1_y1 == x0_y1)
                {
                    buildings.Add(x1_y1);
                    indexes.Add(5);
                    buildings.Add(x1_y0);
                    indexes.Add(2);
                }
            }
            // Pieces are created in the order they were collected. A later piece with the same
            // sort_id replaces the earlier one's entry in Layers.
            for (int i = 0, imax = buildings.Count; i < imax; i++)
            {
                var building = buildings[i];
                if (building != null)
                {
                    CreateUnit(building, indexes[i]);
                }
            }
        }

        //创建路面单元
        private void CreateUnit(BuildingConfig cfg, int id)
        {
            // id is the piece variant passed to TileUnit.Create, while the key is the config's
            // sort_id, so each layer keeps one entry.
            Layers[(TileUnit.SortId) cfg.sort_id] = TileUnit.Create(cfg, Tile.X, Tile.Y, id);
        }

        /// <summary>
        /// 隐藏边缘建筑
        /// </summary>
        public void HideOutside()
        {
            for (var i = 0; i <= 7; i++)
            {
                if (Layers.ContainsKey((TileUnit.SortId) i))
                {
                    Layers[(TileUnit.SortId) i].HideOutside();
                }
            }
        }
    }

    /// <summary>
    /// 道路信息
    /// </summary>
    public class RoadConfig
    {
        public int road_id;
        public bool x1y0;
        public bool x_1y0;
        public bool x0y1;
        public bool x0y_1;

        /// <summary>
        /// Packs the four flags into decimal digits: x1y0 is the thousands digit, x_1y0 the
        /// hundreds, x0y1 the tens and x0y_1 the units. With x1y0 and x0y1 set the value is 1010.
        /// The setter reverses this: 1010/1000=1, 1010%1000/100=0, 1010%100/10=1 and 1010%10=0. Any
        /// digit other than 1, such as 2, reads as false.
        /// </summary>
        public int direction
        {
            get
            {
                return
                (x1y0 ? 1 : 0) * 1000 + (x_1y0 ? 1 : 0) * 100 + (x0y1 ? 1 : 0) * 10 + (x0y_1 ? 1 : 0);
            }
            set
            {
                x1y0 = (value/1000) == 1;
                x_1y0 = (value%1000/100) == 1;
                x0y1 = (value%100/10) == 1;
                x0y_1 = (value%10) == 1;
            }
        }
    }

    /// <summary>
    /// 地面对象
    /// </summary>
    public class TileData : IAutoShow
    {
        /// <summary>
        /// 地块解锁采集物
        /// </summary>
        public BuildingModel BuildingModel;

        /// <summary>
        /// 地块解锁具体对象（永久性）
        /// </summary>
        public BuildingConfig BuildingConfig;

        public int X;
        public int Y;

        /// <summary>
        /// Static and shared. It supplies the art for locked edge tiles and for tiles that are
        /// unlocked but not yet open. A Floor of 100004 blocks building, roads and movement and
        /// draws no floor.
        /// </summary>
        public static int UnOpenFloor = 100007;
        public int Floor = 100003;

        public RoadConfig Road = new RoadConfig();

        public bool Enabled; //地块是否解锁，true表示解锁，false表示未解锁

        public bool Edge;

        public int GroupId; //地块分组，用于判断是否开放

        public BuildingUnit BuildingObject; //地块解锁采集物对象

        public List<RoadLink> RoadLinks = new List<RoadLink>();

        public FloorData FloorObjects = new FloorData();

        /// <summary>
        /// Both conditions are needed: with user level 3, unlocked tiles in groups 0 to 2 are open
        /// and group 3 is not.
        /// </summary>
        public bool IsOpen
        {
            get { return GroupId < TownModel.User.level && Enabled; }
        }

        /// <summary>
        /// Checks the 3x3 block around the tile, including the tile itself and the diagonals.
        /// Coordinates with no tile are skipped.
        /// </summary>
        public bool nearGroup(int groupid)
        {
            for (int i = -1; i <= 1; i++)
            {
                for (int j = -1; j <= 1; j++)
                {
                    TileData temp = Manager.Get(X + i, Y + j);
                    if (temp != null && temp.GroupId == groupid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //图块创建采集物（布置装饰物在其他地方创建）
        public void Create()
        {
            // Any existing object is destroyed before a new one is made, so calling Create again
            // rebuilds the object instead of duplicating it. Floor and road are redrawn every
            // time.
            if (BuildingModel != null)
            {
                if (BuildingObject != null)
                {
                    Object.Destroy(BuildingObject.gameObject);
                    BuildingObject = null;
                }
                BuildingObject = BuildingUnit.Create(BuildingModel);
            }
            else if (BuildingObject != null)
            {
                Object.Destroy(BuildingObject.gameObject);
                BuildingObject = null;
            }
            UpdateFloor();
            UpdateRoad();
        }

        /// <summary>
        /// 检测图块是否在屏幕显示范围内
        /// </summary>
        /// <returns></returns>
        public bool CheckBounds()
        {
            // Converts the tile to a map-local position, then shifts it by half the map size and
            // the map's local position to get an offset from the screen centre. For a design width
            // W, x must lie strictly between -(W/2+100) and W/2+100, and y is tested the same way
            // with the height.
            var pos = TilePosition.TilePosToPosition(X, Y);
            pos -= UI.TileMap.RectTrans.sizeDelta/2;
            pos += UI.TileMap.transform.localPosition.ToVector2();
            if (pos.x < Utils.DesignWidth/2 + 100 && pos.x > -Utils.DesignWidth/2 - 100 &&
                pos.y < Utils.DesignHeight/2 + 100 && pos.y > -Utils.DesignHeight/2 - 100)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Needs no building footprint, no road and an open tile. The floor is not checked, unlike
        /// CanDrawRoad, which rejects floor 100004 but allows a tile that already has a road.
        /// </summary>
        public bool CanDrawWater()
        {
            if (BuildingConfig == null &&
                Road.road_id == 0 &&
                Enabled &&
                IsOpen)
            {
                return true;
            }
            return false;
        }
        public bool CanDrawRoad()
        {
            if (BuildingConfig == null &&
                Floor != 100004 &&
                Enabled &&
                IsOpen)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        /// <returns></returns>
        public bool BuildEnabled()
        {
            // Combines both drawing checks: a tile with a footprint, a 100004 floor or any road
            // cannot be edited.
            if (BuildingConfig == null &&
                Floor != 100004 &&  
                Road.road_id == 0 && //road_id 表示道路模型
                Enabled &&  //地块是否解锁
                IsOpen) //玩家是否满足地块开放条件
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as BuildEnabled, except that a tile with a road stays walkable when that road's
        /// config has block 0.
        /// </summary>
        public bool RoleMoveEnabled()
        {
            if (BuildingConfig == null && Floor != 100004)
            {
                if (Road.road_id == 0)
                {
                    if (Enabled && IsOpen)
                    {
                        return true;
                    }
                }
                else
                {
                    if (ConfigModel<BuildingConfig>.Get(Road.road_id).block == 0)
                    {
                        if (Enabled && IsOpen)
                        {
                            return true;
                        }
                    }
                }
                
            }
            return false;
        }


        /// <summary>
        /// 拆除道路
        /// </summary>
        public void RemoveRoad()
        {
            // Clears each facing pair: the flag on this tile and the opposite flag on the
            // neighbour. All four orthogonal neighbours must exist, because Get returns null for a
            // missing one and it is used at once. Nothing is redrawn here; UpdateRoad reads the
            // new flags on its next call.
            var data = Manager.Get(X + 1, Y);
            data.Road.x_1y0 = false;
            Road.x1y0 = false;
            data = Manager.Get(X - 1, Y);
            data.Road.x1y0 = false;
            Road.x_1y0 = false;
            data = Manager.Get(X, Y + 1);
            data.Road.x0y_1 = false;
            Road.x0y1 = false;
            data = Manager.Get(X, Y - 1);
            data.Road.x0y1 = false;
            Road.x0y_1 = false;

            Road.road_id = 0;

        }

        /// <summary>
        /// 合并道路
        /// </summary>
        public void MergeRoad()
        {
            // Combines each pending link's flags into Road with a logical OR and takes road_id
            // from the last link's Road.build_id, so every link must have a non-null Road.
            // Clearing RoadLinks turns the pending links into saved state, and an empty list
            // leaves Road unchanged.
            foreach (var link in RoadLinks)
            {
                if (link.x0y1)
                {
                    Road.x0y1 = true;
                }
                if (link.x0y_1)
                {
                    Road.x0y_1 = true;
                }
                if (link.x1y0)
                {
                    Road.x1y0 = true;
                }
                if (link.x_1y0)
                {
                    Road.x_1y0 = true;
                }
                Road.road_id = link.Road.build_id;
            }
            RoadLinks.Clear();
        }

        //更新道路
        public void UpdateRoad()
        {
            // Passing the pending RoadLinks lets links that are not yet merged show in the drawn
            // road.
            FloorObjects.SetRoad(Road, RoadLinks);
        }

        //更新路面
        public void UpdateFloor()
        {
            // Tile must be set before SetFloor, because CreateUnit places units at Tile.X and
            // Tile.Y. At the map border some neighbours are null, and GetFloorConfig turns them
            // into empty corners.
            FloorObjects.ClearFloor();
            FloorObjects.Tile = this;
            var t1 = Manager.Get(X + 1, Y);
            var t2 = Manager.Get(X, Y + 1);
            var t3 = Manager.Get(X + 1, Y + 1);
            FloorObjects.SetFloor(this, t1, t2, t3);
        }

        /// <summary>
        /// 获取路面配置
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static BuildingConfig GetFloorConfig(TileData data)
        {
            // The checks run in order. A missing tile gives null. A locked tile gives UnOpenFloor
            // only if it is an edge, otherwise null. An unlocked but unopened tile gives
            // UnOpenFloor. Floor 0 falls back to 100003, floor 100004 gives null, and any other
            // value gives its own config.
            if (data == null)
            {
                return null;
            }
            if (!data.Enabled)
            {
                if (data.Edge)
                {
                    return ConfigModel<BuildingConfig>.Get(UnOpenFloor);
                }
                return null;
            }
            if (!data.IsOpen)
            {
                return ConfigModel<BuildingConfig>.Get(UnOpenFloor);
            }
            if (data.Floor == 0)
            {
                return ConfigModel<BuildingConfig>.Get(100003);
            }
            if (data.Floor == 100004)
            {
                return null;
            }
            return ConfigModel<BuildingConfig>.Get(data.Floor);
        }

        public void HideOutside()
        {
            if (BuildingObject != null)
            {
            }
            if (FloorObjects != null)
            {
                FloorObjects.HideOutside();
            }
        }
    }

    //管理者
    public class Manager
    {

        /// <summary>
        /// Static and shared by every caller. Clear resets them, and AllTileDatas keys follow the
        /// "x,y" format, such as "33,-5".
        /// </summary>
        public static HashSet<TileData> DesignChanged = new HashSet<TileData>();
        public static List<BuildingUnit> AllBuildings = new List<BuildingUnit>();
        public static List<RoleUnit> AllRoles = new List<RoleUnit>();

        //储存所有的地面图块
        public static Dictionary<string, TileData> AllTileDatas = new Dictionary<string, TileData>();

        public static void Init()
        {
            //读到jsonData里面
            var jd = Loader.GetJsonData(PathInfo.GameVELDEBEXMapFile);
            // TilePosition must be set before CreateTile, because role placement there converts
            // screen positions to tiles.
            TilePosition.BoxHeight = jd["boxHeight"].ToInt();
            TilePosition.BoxWidth = jd["boxWidth"].ToInt();
            TilePosition.BoxOffset = new Vector2(jd["boxOffsetX"].ToInt(), jd["boxOffsetY"].ToInt());
            var list = jd["items"].ToArray();
            CreateTile(list);
        }

        public static void Clear()
        {
            DesignChanged.Clear();
            AllRoles.Clear();
            AllTileDatas.Clear();
            AllBuildings.Clear();
            TileUnit.Clear();
        }

        public static void CreateTile(IList<JsonData> list)
        {
            //收集未解锁的图块
            List<TileData> enableTiles = new List<TileData>();
            int openTileCount = 0;
            foreach (var item in list)
            {
                var data = new TileData();
                data.X = item["x"].ToInt();
                data.Y = item["y"].ToInt();
                data.Enabled = item["enabled"].ToBool();
                // Locked tiles are collected so the edge pass can run after every tile exists,
                // since a neighbour may come later in the list.
                if (!data.Enabled)
                {
                    enableTiles.Add(data);
                }
                data.Edge = false;
                data.GroupId = item["group"].ToInt();
                // Saved user data overrides the defaults, and the packed direction is unpacked
                // into the four flags by RoadConfig.direction.
                var extra = TownModel.User.Find(data.X, data.Y);
                if (extra != null)
                {
                    data.Floor = extra.floor_id;
                    data.Road.road_id = extra.road_id;
                    data.Road.direction = extra.direction;
                }
                else
                {
                    data.Floor = 100003;
                    data.Road.road_id = 0;
                    data.Road.direction = 0;
                }
                if (data.IsOpen)
                {
                    openTileCount++;
                }
                // This key format must match the one Get builds.
                AllTileDatas[data.X + "," + data.Y] = data; //存储一个完整的图块地形
            }

            //查找周围(比如侧面是)
            foreach (var item in enableTiles)
            {
                // A locked tile becomes an edge when any tile in its 3x3 block, diagonals
                // included, is unlocked. GetFloorConfig then gives it UnOpenFloor art instead of
                // nothing.
                for (int j = -1; j <= 1; j++)
                {
                    for (int k = -1; k <= 1; k++)
                    {
                        TileData ttt = Get(item.X + j, item.Y + k);
                        if (ttt != null && ttt.Enabled)
                        {
                            item.Edge = true;
                        }
                    }

                }
            }

            // Each model is attached to its anchor tile, and every tile in its footprint gets its
            // config. With isLeft 1 the footprint is Space.x along X and Space.y along Y,
            // otherwise the two are swapped. Pos (5,5), Space (2,3) and isLeft 0 cover x 5 to 7
            // and y 5 to 6. The dictionary indexer throws if any of these tiles is missing.
            foreach (var pair in UserModel<BuildingModel, BuildingConfig>.Datas) //设置地面建筑，比如树木，石头，草地
            {
                var data = AllTileDatas[pair.Value.Pos.x + "," + pair.Value.Pos.y];
                data.BuildingModel = pair.Value;
                //地图块是几 乘 以几 (2*2)
                for (int i = 0; i < (pair.Value.isLeft == 1 ? pair.Value.Space.x : pair.Value.Space.y); i++)
                {
                    for (int j = 0; j < (pair.Value.isLeft == 1 ? pair.Value.Space.y : pair.Value.Space.x); j++)
                    {
                        TileData temp = AllTileDatas[(pair.Value.Pos.x + i) + "," + (pair.Value.Pos.y + j)];
                        temp.BuildingConfig = pair.Value.Config;
                    }
                }
            }
            // Runs only after all tiles and footprints exist, because UpdateFloor reads the
            // neighbouring tiles.
            foreach (var pair in AllTileDatas) //创建地面采集物(比如树木，石头，草地)
            {
                pair.Value.Create();
            }

            //给主城里面创建角色 （属性是一个Map集合）
            foreach (var role in TownModel.User.roles)
            {
                var roleId = role.Key; //角色id
                var reset = role.Value;

                //屏幕中心附近的随机坐标
                var touchPos = UI.TileMap.PosAtTouch(new Vector2(Screen.width/2 + Random.Range(-200, 200),
                    Screen.height/2 + Random.Range(-120, 120)));
                var tilePos = TilePosition.PositionToTilePos(touchPos);
                var tileData = GetFreeWithRole(tilePos.x, tilePos.y);
                if (tileData != null)
                {
                    AllRoles.Add(RoleUnit.Create(roleId.ToInt(), tileData.X, tileData.Y));
                }
            }
        }


        /// <summary>
        /// 根据X，Y获取当前图块
        /// </summary>
        public static TileData Get(int x, int y)
        {
            if (AllTileDatas.ContainsKey(x + "," + y))
            {
                return AllTileDatas[x + "," + y];
            }
            return null;
        }

        //根据分组获取对应的图块
        public static TileData Get(int groupid)
        {
            // Groups 0 to 9 map to fixed tile coordinates, and any other group gives null.
            switch (groupid)
            {
                case 0:
                    return Get(40, 2);
                case 1:
                    return Get(33, -5);
                case 2:
                    return Get(33, 8);
                case 3:
                    return Get(26, 3);
                case 4:
                    return Get(27, -13);
                case 5:
                    return Get(27, 12);
                case 6:
                    return Get(20, -17);
                case 7:
                    return Get(21, 8);
                case 8:
                    return Get(14, -4);
                case 9:
                    return Get(13, 5);
                default:
                    return null;
            }
        }

        /// <summary>
        /// outside is set to false whenever the tile exists and is open, even if it cannot be
        /// edited, and nothing here sets it back to true. Only editable tiles are returned.
        /// </summary>
        private static TileData CheckTile(int x, int y, ref bool outside)
        {
            var tile = Get(x, y);
            //判断是否有这个格子，且是否开启
            if (tile != null && tile.IsOpen)
            {
                outside = false;
                if (tile.BuildEnabled()) //返回是否可编辑
                {
                    return tile;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据指定点获取一个邻近的点
        /// </summary>
        public static TileData GetFreeWithRole(int x, int y)
        {
            // A linear scan using squared distance. Because the comparison is strict, ties keep
            // the first tile in dictionary order. Starting at 1000000 means tiles at a squared
            // distance of 1000000 or more are never chosen, and the result is null when no tile is
            // walkable.
            TileData tile = null;
            int minLen = 1000000;
            foreach (var item in AllTileDatas)
            {
                var distance = (item.Value.X - x)*(item.Value.X - x) + (item.Value.Y - y)*(item.Value.Y - y);
                if (minLen > distance && item.Value.RoleMoveEnabled())
                {
                    minLen = distance;
                    tile = item.Value;
                }
            }
            return tile;
        }

        //获取下一块区域（当每次取当前位置 + 1.. 直到获取其中一块自由的图块)
        public static TileData GetFree(int x, int y, int of = 0)
        {
            // Searches square rings of radius type, starting at of. The first loop checks the top
            // and bottom rows, corners included, and the second checks the side columns without
            // corners. Around (0,0) at type 1 it checks y=1 and y=-1 for x from -1 to 1, then
            // (1,0) and (-1,0). At type 0, (0,0) is checked twice. The search returns null once a
            // whole ring holds no existing open tile.
            int type = of;  //取4个边中最大的循环的坐标
            while (true)
            {
                bool outside = true;
                TileData tile;
                for (int i = -type; i <= type; i++)
                {
                    int j = type;
                    tile = CheckTile(x + i, y + j, ref outside);
                    if (tile != null)
                    {
                        return tile;
                    }
                    j = -type;
                    tile = CheckTile(x + i, y + j, ref outside);
                    if (tile != null)
                    {
                        return tile;
                    }
                }
                for (int j = -type + 1; j < type; j++)
                {
                    int i = type;
                    tile = CheckTile(x + i, y + j, ref outside);
                    if (tile != null)
                    {
                        return tile;
                    }
                    i = -type;
                    tile = CheckTile(x + i, y + j, ref outside);
                    if (tile != null)
                    {
                        return tile;
                    }
                }
                type++; //左右上下四个都找不到，向外扩
                if (outside)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// A linear search that matches BuildingModel with ==, giving the first unit found or null.
        /// </summary>
        public static BuildingUnit Get(BuildingModel model)
        {
            foreach (var item in AllBuildings)
            {
                if (item.Model == model)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Forwards the call to every tile. TileData.HideOutside acts only on that tile's floor
        /// layers.
        /// </summary>
        public static void HideOutside()
        {
            foreach (var pair in AllTileDatas)
            {
                pair.Value.HideOutside();
            }
        }
    }
}
