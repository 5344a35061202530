/*
 * Holds one player-owned building, filled from server JSON in two steps. updateSimple sets the
 * config id and footprint; updateExtra sets level, facing, timers and grid position, then
 * recomputes the upgrade flags. Static helpers search Datas by config id. RefreshLvDatas groups
 * all buildings by config id into mLvDatas. UpdateList reads that grouping to build one cell for
 * each config of a building type, so RefreshLvDatas must run first.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 玩家的建筑（user_build，主键 build_uuid）
/// </summary>
public class BuildingModel : UserModel<BuildingModel, BuildingConfig>
{
    /// <summary>
    /// 建筑等级，0 表示正在新建
    /// </summary>
    public int level;

    /// <summary>
    /// 朝向
    /// </summary>
    public int isLeft = 1;

    /// <summary>
    /// 升级完成时间，0 没有升级，-1 等待中
    /// </summary>
    public int next_level_time;

    /// <summary>
    /// 上次收集的时间
    /// </summary>
    public int last_gather_time;

    /// <summary>
    /// 所在格子
    /// </summary>
    public Vector3Int Pos = new Vector3Int();

    /// <summary>
    /// 占地大小
    /// </summary>
    public Vector2Int Space = new Vector2Int(1, 1);

    /// <summary>
    /// 正在升级（或等待升级）
    /// </summary>
    public bool IsUpgrading { get; private set; }

    /// <summary>
    /// 升级时间已到，等待确认
    /// </summary>
    public bool IsUpgradeDone { get; private set; }

    // 配置ID -> 该配置的全部建筑
    private static Dictionary<int, List<BuildingModel>> mLvDatas = new Dictionary<int, List<BuildingModel>>();

    /// <summary>
    /// 当前等级的配置
    /// </summary>
    public BuildingLvupConfig LevelUpConfig
    {
        // Null without a config; GetLvup can also return null for a level it lacks.
        get { return Config == null ? null : Config.GetLvup(level); }
    }

    public override void updateSimple(JsonData json)
    {
        // The id comes from build_id and is set before the base call; Config is read only
        // afterwards.
        config_id = json["build_id"].ToInt();
        base.updateSimple(json);
        // Space keeps its current value unless the config lists at least two numbers: [2,3] gives
        // a 2x3 footprint.
        if (Config != null && Config.Space != null && Config.Space.Count > 1)
        {
            Space = new Vector2Int(Config.Space[0], Config.Space[1]);
        }
    }

    public override void updateExtra(JsonData json)
    {
        // Null or array payloads leave the building unchanged.
        if (json == null || json.IsArray)
            return;
        base.updateExtra(json);
        UpdateValue(ref level, json["level"]);
        UpdateValue(ref isLeft, json["isLeft"]);
        UpdateValue(ref next_level_time, json["next_level_time"]);
        UpdateValue(ref last_gather_time, json["last_gather_time"]);
        // Only coordinates present in the payload change; Pos.z is not set here.
        if (json["x"] != null)
        {
            Pos.x = json["x"].ToInt();
        }
        if (json["y"] != null)
        {
            Pos.y = json["y"].ToInt();
        }
        // Flags depend on next_level_time, so they are recomputed after the timers change.
        CheckBuildingState();
    }

    /// <summary>
    /// 能否升级：没有在升级中，且有下一级配置
    /// </summary>
    public bool CanUpgrade()
    {
        // Any non-zero next_level_time, including -1 while waiting, blocks upgrading.
        if (Config == null || next_level_time != 0)
        {
            return false;
        }
        // A buildlv_max of 0 or less means no cap; with max 5, level 5 cannot upgrade.
        if (Config.buildlv_max > 0 && level >= Config.buildlv_max)
        {
            return false;
        }
        // There must also be a config for the next level.
        return Config.GetLvup(level + 1) != null;
    }

    /// <summary>
    /// 升级（新建）完成
    /// </summary>
    public void UpgradeSuccess()
    {
        // A level-0 building under construction becomes level 1.
        level++;
        next_level_time = 0;
        // Gathering time restarts from the server time.
        last_gather_time = GameTimeTool.ServerTime();
        CheckBuildingState();
    }

    /// <summary>
    /// 根据升级时间刷新状态
    /// </summary>
    public void CheckBuildingState()
    {
        // With next_level_time 1000: server time 999 gives upgrading and not done, and 1000 gives
        // done. A value of -1 is upgrading and never done. The flags do not change as time passes
        // until this runs again.
        IsUpgrading = next_level_time != 0;
        IsUpgradeDone = next_level_time > 0 && next_level_time <= GameTimeTool.ServerTime();
    }

    /// <summary>
    /// 该配置的建筑（有多个时取等级最高的）
    /// </summary>
    public static BuildingModel GetFromConfigId(int config_id)
    {
        BuildingModel result = null;
        foreach (var kv in Datas)
        {
            // Strictly greater, so among equal levels the first in Datas order wins.
            if (kv.Value.config_id == config_id && (result == null || kv.Value.level > result.level))
            {
                result = kv.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// 第一个该配置的建筑
    /// </summary>
    public static BuildingModel GetFirstSameID(int config_id)
    {
        // Level is ignored; the first match in Datas order is returned.
        foreach (var kv in Datas)
        {
            if (kv.Value.config_id == config_id)
            {
                return kv.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 按配置重新归类全部建筑
    /// </summary>
    public static void RefreshLvDatas()
    {
        // Rebuilt from scratch; the grouping is only as current as the last call.
        mLvDatas.Clear();
        foreach (var kv in Datas)
        {
            List<BuildingModel> list;
            if (!mLvDatas.TryGetValue(kv.Value.config_id, out list))
            {
                list = new List<BuildingModel>();
                mLvDatas.Add(kv.Value.config_id, list);
            }
            list.Add(kv.Value);
        }
    }

    /// <summary>
    /// 把某类建筑的格子数据加入列表（先调用 RefreshLvDatas）
    /// </summary>
    public static void UpdateList(List<BuildingCellData> datas, BuildingType type)
    {
        // Every config of the type produces an entry, even with no buildings, giving Count 0 and a
        // null Model.
        foreach (var config in ConfigModel<BuildingConfig>.Datas.Values)
        {
            if (config.BuildType != type)
            {
                continue;
            }
            List<BuildingModel> models;
            // models stays null when no building uses this config.
            mLvDatas.TryGetValue(config.build_id, out models);
            var data = new BuildingCellData();
            data.Config = config;
            data.Count = models == null ? 0 : models.Count;
            if (models != null)
            {
                foreach (var model in models)
                {
                    // Picks the highest level, with the first one kept on ties.
                    if (data.Model == null || model.level > data.Model.level)
                    {
                        data.Model = model;
                    }
                }
            }
            // A config without a condition is always enabled.
            data.Enabled = config.Condition == null || config.Condition.CanEnter();
            data.CheckBuildState();
            // Entries are appended; the caller's list is not cleared.
            datas.Add(data);
        }
    }
}
