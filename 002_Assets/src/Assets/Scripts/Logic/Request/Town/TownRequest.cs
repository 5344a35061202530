/*
 * Sends town actions to the server through the inherited Post and, in each success callback,
 * applies the result to local state: TownModel.User, BuildingModel, PlayerModel counters and the
 * map behind TilemapInterface.I. Apart from BuildingGather clearing m_Gathers before sending,
 * local state changes only inside those callbacks, so nothing moves until the server answers. The
 * static fields m_Gathers, HitRoleId and HitRoleStoryId keep the results of the last gather and
 * the last role hit. Several methods keep PlayerModel.building_group_use in step: it rises when a
 * timed build or upgrade starts and falls on cancel, quick finish or confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 城镇
/// </summary>
public class TownRequest : Request
{
    /// <summary>
    /// 偷资源
    /// </summary>
    /// <param name="model"></param>
    public static void StealRes(BuildingModel model)
    {
        // fUid comes from the town currently held in TownModel.User, which GetFriendTown fills
        // from a friend's data.
        var data = new PostData();
        data["fUid"] = TownModel.User.uid.ToString();
        data["build_uuid"] = model.id;
        Post("Town/StealRes", data, json =>
        {
            // Each successful steal uses up one of steal_count and clears steal_can; only
            // ResetStealCount sets steal_can back to 1.
            TownModel.User.steal_count--;
            TownModel.User.steal_can = 0;
            RewardModel.LoadResponseData(json);
        });
    }

    /// <summary>
    /// 重置偷资源的剩余数量
    /// </summary>
    public static void ResetStealCount()
    {
        // Sends no body; on success the purchase count rises by one and the remaining steals grow
        // by the configured town_visit, e.g. 2 left with town_visit 5 gives 7.
        Post("Town/ResetStealCount", null, json =>
        {
            TownModel.User.buy_times++;
            TownModel.User.steal_count += ConfigModel<GameConfigConfig>.User.town_visit;
            TownModel.User.steal_can = 1;
        });
    }

    /// <summary>
    /// 获取好友城镇
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="cb"></param>
    public static void GetFriendTown(long uid, Callback cb)
    {
        PostData data = new PostData();
        data["fUid"] = uid.ToString();
        Post("Town/GetFriendTown", data, json =>
        {
            // Clears the town red dot first, then loads the friend's town and its buildings, so cb
            // runs with both in place.
            ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetBindablePropertyValue(RedDotMold.VELDEBEXTown, 0);
            TownModel.User.LoadFromFriendJson(json);
            // Building entries are keyed by their build_uuid field.
            BuildingModel.LoadFromJsonList(json["builds"], "build_uuid");
            cb();
        });
    }
    /// <summary>
    /// Rewards from the latest gather, one entry per building that yielded something; filled by
    /// GatherCallBack.
    /// </summary>
    public static List<GatherBatchUnit> m_Gathers = new List<GatherBatchUnit>();
    /// <summary>
    /// 获取城镇
    /// </summary>
    public static void GetTown(Callback cb)
    {
        // Loads only the player's own town data into TownModel.User; unlike GetFriendTown it
        // doesn't load a building list here.
        Post("Town/GetTown", null, json =>
        {
            ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetBindablePropertyValue(RedDotMold.VELDEBEXTown, 0);
            TownModel.User.LoadFromJson(json);
            cb();
        });
    }

    /// <summary>
    /// 建造
    /// </summary>
    /// <param name="design"></param>
    public static void Design(List<TileGroup> design)
    {
        PostData data = new PostData();
        // Only open tiles are sent; each becomes an object with x, y and l, a three-element array
        // ordered floor, road, building.
        LitJson.JsonData jsonData = new LitJson.JsonData(LitJson.JsonType.Array);
        foreach (var extra in design)
        {
            if (extra.IsOpen)
            {
                var d = new LitJson.JsonData();
                d["x"] = extra.Pos.x;
                d["y"] = extra.Pos.y;
                d["l"] = new LitJson.JsonData(LitJson.JsonType.Array);
                d["l"].Add(extra.FloorJson);
                d["l"].Add(extra.RoadJson);
                d["l"].Add(extra.BuildJson);
                jsonData.Add(d);
            }
        }
        data.Add("design", jsonData.ToJson());
        // The empty buildings list makes this a tile-only change; MoveBuilding uses the same
        // endpoint the other way round, with an empty design.
        data.Add("buildings", "[]");
        Post("Town/Design", data, json =>
        {
            // 更新
            foreach (var d in design)
            {
                TileExtra extra = TownModel.User.Find(d.Pos.x, d.Pos.y);
                // A tile with no stored entry gets a new TileExtra, inserted into the nested
                // designs map (x, then y), creating the inner dictionary for a new column first.
                if (extra == null)
                {
                    extra = new TileExtra();
                    if (!TownModel.User.designs.ContainsKey(d.Pos.x))
                    {
                        TownModel.User.designs[d.Pos.x] = new Dictionary<int, TileExtra>();
                    }
                    if (!TownModel.User.designs[d.Pos.x].ContainsKey(d.Pos.y))
                    {
                        TownModel.User.designs[d.Pos.x][d.Pos.y] = extra;
                    }
                }
                extra.floor_id = d.FloorConfig.build_id;
                // With no road config, road_id and direction are reset to 0, leaving the tile with
                // floor only.
                if(d.Road.Config != null)
                {
                    extra.road_id = d.Road.Config.build_id;
                    extra.direction = d.Road.Direction.ToInt();
                }
                else
                {
                    extra.road_id = 0;
                    extra.direction = 0;
                }
                
            }
            // Notifies the tilemap once, after every tile has been written.
            TilemapInterface.I.OnDesignDrawEnded();
        });
    }

    /// <summary>
    /// 移动建筑
    /// </summary>
    public static void MoveBuilding()
    {
        // Sends the selected building's placement as buildings = {id: [x, y, Dirc]}, with an empty
        // design array.
        PostData data = new PostData();
        data.Add("design", "[]");
        LitJson.JsonData jsonData = new LitJson.JsonData(LitJson.JsonType.Object);
        LitJson.JsonData item = new LitJson.JsonData(LitJson.JsonType.Array);
        // The selection is read once before posting, so the callback writes to this same unit even
        // if the selection changes while the request is pending.
        var building = TilemapInterface.I.SelectBuilding;
        item.Add(building.Pos.x);
        item.Add(building.Pos.y);
        item.Add(building.Dirc);
        jsonData[building.Model.id] = item;
        data.Add("buildings", jsonData.ToJson());
        Post("Town/Design", data, json => {
            // The model's stored position and facing are synced to what the unit already shows
            // only after the server accepts.
            building.Model.Pos.x = building.Pos.x;
            building.Model.Pos.y = building.Pos.y;
            building.Model.isLeft = building.Dirc;
        });
        
    }

    /// <summary>
    /// 升级竹林城镇
    /// </summary>
    public static void TownAffirmLevelUp()
    {
        // Clears the upgrade timer and adds one level locally; TownQuickLevelUp applies the same
        // change after its own endpoint succeeds.
        Post("Town/AffirmLvTown", null, json =>
        {
            TownModel.User.next_level_time = 0;
            TownModel.User.level++;
        });
    }

    /// <summary>
    /// 立即建造城镇
    /// </summary>
    public static void TownQuickLevelUp()
    {
        Post("Town/QuickLvTown", null, json =>
        {
            TownModel.User.next_level_time = 0;
            TownModel.User.level++;
        });
    }

    /// <summary>
    /// 升级城镇
    /// </summary>
    public static void TownLevelUp()
    {
        // Only starts the upgrade: stores the server's next_level_time, while level stays
        // unchanged until TownAffirmLevelUp or TownQuickLevelUp succeeds.
        Post("Town/LvTown", null, json =>
        {
            TownModel.User.next_level_time = json["next_level_time"].ToInt();
        });
    }

    /// <summary>
    /// 新建建筑
    /// </summary>
    /// <param name="unit"></param>
    public static void NewBuild(BuildingUnit unit)
    {
        PostData data = new PostData();
        data.Add("build_id", unit.Config.build_id);
        data.Add("x", unit.Pos.x);
        data.Add("y", unit.Pos.y);
        data.Add("isLeft", unit.Dirc);
        Post("Town/Build", data, json =>
        {
            // 更新链接建筑
            List<BuildingModel> nexts = new List<BuildingModel>();
            // user_build may hold several buildings; all are merged into BuildingModel and
            // collected in nexts, whose first entry is treated as the new building. If it is
            // empty, nexts[0] throws.
            BuildingModel.UpdateFromJsonList(json["user_build"], "build_uuid", nexts);
            BuildingModel first = BuildingModel.Get(nexts[0].id);
            unit.Model = first;
            unit.UpdateModel(true);

            // Ends move mode and clears the selection before registering the unit under its server
            // id in AllBuildings.
            TilemapInterface.I.OnMoveBuildingEnded();
            TilemapInterface.I.OnCancelSelectBuilding();
            // Only builds with build_cd above 0 take up a build group slot.
            if (first.LevelUpConfig.build_cd > 0)
            {
                PlayerModel.building_group_use += 1;
            }
            TilemapInterface.I.AllBuildings[first.id] = unit;
            // For decorations, picks a neighbouring tile by the quadrant of the unit's local
            // position, pans the map there and starts design drawing again with the same config;
            // e.g. position (2, 3) gives space (-Space.x, 0), so the tile at (Pos.x - Space.x,
            // Pos.y) is used.
            if (unit.Config.BuildType == BuildingType.Decoration)
            {
                var localPosition = unit.transform.localPosition.ToVector2();
                var space = UnityEngine.Vector2Int.zero;
                // A position with x or y exactly 0 matches no case, so space stays zero and the
                // unit's own tile is used.
                if (localPosition.x > 0 && localPosition.y > 0)
                {
                    space.x = -unit.Space.x;
                    space.y = 0;
                }
                if (localPosition.x > 0 && localPosition.y < 0)
                {
                    space.x = 0;
                    space.y = unit.Space.y;
                }
                if (localPosition.x < 0 && localPosition.y > 0)
                {
                    space.x = 0;
                    space.y = -unit.Space.y;
                }
                if (localPosition.x < 0 && localPosition.y < 0)
                {
                    space.x = unit.Space.x;
                    space.y = 0;
                }
                TileGroup tile = TilemapInterface.I.TileManager.Get(unit.Pos.x + space.x, unit.Pos.y + space.y);
                // If the offset tile isn't known to the tile manager, the callback ends here.
                if (tile != null)
                {
                    TilemapInterface.I.MapMovePos(tile.Pos, false);
                    TilemapInterface.I.OnDesignDrawStarted(unit.Config);
                }
            }
        });
    }
    
    
    /// <summary>
    /// 收集建筑资源
    /// </summary>
    public static void BuildingGather(BuildingModel model)
    {
        // Clears the previous gather results before sending, so stale entries are gone while the
        // request is pending.
        m_Gathers.Clear();
        PostData data = new PostData();
        data.Add("build_uuid", model.id);
        Post("Town/Gather", data, json =>
        {
            // Unlike the batch version, this also loads the response's rewards through
            // RewardModel.
            GatherCallBack(json);
            RewardModel.LoadResponseData(json);
        });
    }

    /// <summary>
    /// 批量联排收集
    /// </summary>
    public static void BuildingGatherBatch()
    {
        // Sends no body; the shared callback updates buildings and m_Gathers but doesn't call
        // RewardModel.LoadResponseData.
        Post("Town/GatherBatch", null, GatherCallBack);
    }

    
    
    
    /// <summary>
    /// Merges the updated buildings, then turns the resource object into m_Gathers: each key is a
    /// build_uuid and each value becomes a Reward through a JSON round trip.
    /// </summary>
    private static void GatherCallBack(LitJson.JsonData json)
    {
        BuildingModel.UpdateFromJsonList(json["user_build"], "build_uuid", null);
        var resource = json["resource"];
        // A missing resource, or an array instead of an object, ends here, leaving m_Gathers and
        // ResChangedTips as they were.
        if (resource == null || resource.IsArray)
        {
            return;
        }
        var datas = resource.ToObject();
        if (datas == null)
        {
            return;
        }
        m_Gathers.Clear();
        foreach (var item in datas)
        {
            GatherBatchUnit batchUnit = new GatherBatchUnit();
            batchUnit.build_uuid = item.Key;
            batchUnit.reward = LitJson.JsonMapper.ToObject<Reward>(item.Value.ToJson());
            
            // Buildings with a null or empty reward are left out of the list.
            if (batchUnit.reward == null || batchUnit.reward.Count < 1)
            {
                continue;
            }
            m_Gathers.Add(batchUnit);
        }
        // ResChangedTips is cleared only when a resource object was processed.
        PlayerModel.ResChangedTips.Clear();
    }

    /// <summary>
    /// 取消建筑的升级
    /// </summary>
    /// <param name="model"></param>
    public static void BuildingCancelLevelUp(BuildingModel model)
    {
        PostData data = new PostData();
        data.Add("build_uuid", model.id);
        Post("Town/Cancel", data, json =>
        {
            // Level 0 means the building was still on its first build, so cancelling removes it
            // from the models and the map; otherwise only the pending upgrade timer is cleared and
            // the unit refreshed.
            if (model.level == 0)
            {
                // 取消新建的建筑
                BuildingModel.Delete(model.id);
                TilemapInterface.I.RemoveBuilding(model.id, true);
            }
            else
            {
                // 升级建筑
                model.next_level_time = 0;
                model.CheckBuildingState();
                BuildingUnit unit = TilemapInterface.I.GetBuilding(model.id);
                if (unit != null)
                {
                    unit.UpdateModel(true);
                }
            }
            // Decrements building_group_use in both branches.
            PlayerModel.building_group_use -= 1;
        });
    }

    /// <summary>
    /// 立即建造
    /// </summary>
    /// <param name="model"></param>
    public static void BuildingQuickLevelUp(BuildingModel model)
    {
        PostData data = new PostData();
        data.Add("build_uuid", model.id);
        Post("Town/QuickLvBuild", data, json =>
        {
            // Applies the upgrade locally, then refreshes the unit and plays the level-up effect
            // if it's on the map.
            model.UpgradeSuccess();
            BuildingUnit unit = TilemapInterface.I.GetBuilding(model.id);
            if (unit != null)
            {
                unit.UpdateModel(true);
                unit.PlayLvUp();

                // building_group_use drops here only when the unit exists and build_cd, read after
                // UpgradeSuccess, is above 0.
                if (model.LevelUpConfig.build_cd > 0)
                {
                    PlayerModel.building_group_use -= 1;
                }  
                
            }
        });
    }

    /// <summary>
    /// 删除建筑
    /// </summary>
    /// <param name="model"></param>
    public static void DeleteBuilding(BuildingModel model)
    {
        PostData data = new PostData();
        data.Add("build_uuid", model.id);
        Post("Town/Destroy", data, json =>
        {
            // Removes the model, then destroys the unit's GameObject if one is on the map;
            // building_group_use isn't changed.
            BuildingModel.Delete(model.id);
            BuildingUnit unit = TilemapInterface.I.GetBuilding(model.id);
            if (unit != null)
            {
                UnityEngine.Object.Destroy(unit.gameObject);
            }
        });
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="model"></param>
    public static void UpgradeBuilding(BuildingModel model)
    {
        PostData data = new PostData();
        data.Add("build_uuid", model.id);
        // Starts an upgrade; the server's user_build entries replace the local ones, and the slot
        // counter rises only when the unit is on the map and build_cd is above 0.
        Post("Town/LvBuild", data, json =>
        {
            // 更新链接建筑
            BuildingModel.UpdateFromJsonList(json["user_build"], "build_uuid", null);
            BuildingUnit unit = TilemapInterface.I.GetBuilding(model.id);
            if (unit != null)
            {
                unit.UpdateModel(true);
                if (model.LevelUpConfig.build_cd > 0)
                {
                    PlayerModel.building_group_use += 1;
                }
            }
        });
    }

    /// <summary>
    /// Confirms an upgrade through Town/AffirmLvBuild; after applying it, the slot is released
    /// whenever build_cd is above 0, whether or not the unit is on the map.
    /// </summary>
    public static void ConfirmUpgradeBuilding(BuildingModel model)
    {
        PostData data = new PostData();
        data.Add("build_uuid", model.id);
        Post("Town/AffirmLvBuild", data, json =>
        {
            model.UpgradeSuccess();
            BuildingUnit unit = TilemapInterface.I.GetBuilding(model.id);
            if (unit != null)
            {
                unit.UpdateModel(true);
                unit.PlayLvUp();
            }
            
            if (model.LevelUpConfig.build_cd > 0)
            {
                PlayerModel.building_group_use -= 1;
            }
        });
    }

    /// <summary>
    /// 设置村庄名字
    /// </summary>
    /// <param name="townName"></param>
    public static void SetTownName(string townName)
    {
        PostData data = new PostData();
        data.Add("name", townName);
        Post("Town/SetTownName", data, json =>
        {
            // The local name changes only after the server accepts it.
            TownModel.User.town_name = townName;
        });
    }

    /// <summary>
    /// Set by HitRole's callback; HitRoleStoryId stays 0 when the server returned no talk.
    /// </summary>
    public static string HitRoleId = string.Empty;
    public static int HitRoleStoryId = 0;
    /// <summary>
    /// 点击羁绊任务的角色
    /// </summary>
    /// <param name="role"></param>
    public static void HitRole(RoleUnit role)
    {
        PostData data = new PostData();
        data.Add("role_id", role.ConfigId);
        Post("Town/HitRole", data, json =>
        {
            RoleModel.UpdateFromJsonObject(json["user_role"], null);
            // Marks the role's entry in roles false, keyed by its config id as a string.
            TownModel.User.roles[role.ConfigId.ToString()] = false;
            role.UpdateLove();
            HitRoleId = role.ConfigId.ToString();
            HitRoleStoryId = json["talk_id"].ToInt();
            // A nonzero talk_id also carries rewards; a talk config of type 1 shows its text as
            // the role's speech.
            if (HitRoleStoryId != 0)
            {
                RewardModel.LoadResponseData(json);
                var config = ConfigModel<TownTalkConfig>.Get(HitRoleStoryId, true);
                if (config.type == 1)
                {
                    role.SetTalk(config.des);
                }
            }
        });
    }

    /// <summary>
    /// 设置守卫
    /// </summary>
    /// <param name="roles"></param>
    public static void SetRole(List<RoleModel> roles)
    {
        PostData data = new PostData();
        var jsonData = new LitJson.JsonData(LitJson.JsonType.Array);
        foreach (var item in roles)
        {
            // The guard list is sent as a JSON array of role ids.
            jsonData.Add(item.id);
        }
        data.Add("guard", jsonData.ToJson());
        Post("Town/Welfare", data, json =>
        {
            // Roles new to the list gain the Town state; after the swap, roles that dropped out
            // lose their state, and roles in both lists are left alone. E.g. old [A, B], new [B,
            // C]: C gains the state, A loses it.
            foreach (var model in roles)
            {
                if (!TownModel.User.roleEffectlist.Contains(model))
                {
                    RoleStateHelper.AddState(model.config_id, RoleUseFor.Town);
                }
            }
            // The old list is kept before assignment; otherwise the removal loop would compare the
            // new list with itself.
            var oldList = TownModel.User.roleEffectlist;
            TownModel.User.roleEffectlist = roles;
            foreach (var model in oldList)
            {
                if (!TownModel.User.roleEffectlist.Contains(model))
                {
                    RoleStateHelper.RemoveState(model.config_id);
                }
            }

        });
    }

    /// <summary>
    /// 购买建造组
    /// </summary>
    public static void BuyBuildGroup()
    {
        Post("Town/BuyBuildGroup", null, json =>
            {
                // Adds one build group slot and counts the purchase.
                PlayerModel.building_group += 1;
                PlayerModel.build_group_buyTimes += 1;
            }
        );
    }
}
