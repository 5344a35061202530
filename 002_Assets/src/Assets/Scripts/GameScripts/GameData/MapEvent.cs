/*
 * Describes one exploration point on a map, loaded through ConfigModel, and links it to its map
 * and its events. GetMainEvents and GetFreeEvents share the _inited flag and one scan. Whichever
 * runs first walks every MapEventConfig row once: rows with this explore_id and event_type 1 go
 * into the main list, and the rest go into the free list. The second call just returns its cached
 * list, so MapEventConfig must be loaded before either call.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class MapExploreConfig : ConfigModel<MapExploreConfig>
{
    public int explore_id;
    public int map_id;
    public int index;
    public string description;
    public string explore_tag;
    public string explore_name;
    public int finish_event_id;
    public int times;
    public int times_refresh_type;
    public JsonData hour;
    public JsonData weekday;
    public int autoquest_type;
    public string story_event_pic;
    public Condition Condition;
    public Condition ConditionExplore;
    public JsonData position;
    public Reward Reward;
    public List<int> BossType;
    public int enemy_info_id;

    /// <summary>
    /// Resolves the event row first, then the exploration row keyed by that event's explore_id.
    /// </summary>
    public static MapExploreConfig GetFromEvent(int event_id)
    {
        return Get(MapEventConfig.Get(event_id).explore_id);
    }

    public MapConfig GetMap()
    {
        return MapConfig.Get(map_id);
    }

    /// <summary>
    /// Set on the first call of either getter, so both lists are filled once per instance and never
    /// rebuilt afterwards.
    /// </summary>
    private bool _inited;
    private List<MapEventConfig> _mainEvents = new List<MapEventConfig>();
    private List<MapEventConfig> _freeEvents = new List<MapEventConfig>();
    public List<MapEventConfig> GetMainEvents()
    {
        if (!_inited)
        {
            _inited = true;
            foreach (var data in MapEventConfig.Datas)
            {
                var config = data.Value;
                if (config.explore_id == explore_id)
                {
                    if (config.event_type == 1)
                    {
                        _mainEvents.Add(config);
                    }
                    else
                    {
                        _freeEvents.Add(config);
                    }
                }
            }
        }
        return _mainEvents;
    }

    public List<MapEventConfig> GetFreeEvents()
    {
        if (!_inited)
        {
            _inited = true;
            foreach (var data in MapEventConfig.Datas)
            {
                var config = data.Value;
                if (config.explore_id == explore_id)
                {
                    if (config.event_type == 1)
                    {
                        _mainEvents.Add(config);
                    }
                    else
                    {
                        _freeEvents.Add(config);
                    }
                }
            }
        }
        return _freeEvents;
    }
}
