/*
 * Represents one map encounter event loaded from the server. Its config is fetched by event_id on
 * every property access. It is open while the time limit has not run out and tries remain. It can
 * position a scene object and attach a countdown that destroys that object when it ends.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class EncounterBattleModel
{
    public int event_id;
    public int trigger_time;
    public int try_times;
    public bool newTrigger;
    
    public MapEncounterConfig Config
    {
        get
        {
            return ConfigModel<MapEncounterConfig>.Get(event_id);
        }
    }

    public int EndLocalTime
    {
        get
        {
            // Converts the server-time deadline, trigger_time plus times_limit, to local time by
            // subtracting the server offset.
            return trigger_time + Config.times_limit - GameTimeTool.ServerTimeOffset;
        }
    }
    public bool IsOpen
    {
        get
        {
            if (trigger_time + Config.times_limit > GameTimeTool.ServerTime())
            {
                // A negative times in the config means tries are unlimited.
                if (Config.times < 0 || try_times < Config.times)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public void LoadFromJson(JsonData json)
    {
        event_id = json["event_id"].ToInt();
        trigger_time = json["trigger_time"].ToInt();
        try_times = json["try_times"].ToInt();
    }

    public bool AtMap(MapModel model)
    {
        return Config.map_id == model.config_id;
    }

    public void SetPosition(GameObject obj)
    {
        obj.transform.localPosition = Config.position.ToPosition();
    }

    public void ShowCD(GameObject obj)
    {
        CoolDown cool = obj.GetComponentInChildren<CoolDown>();
        cool.EndTime = EndLocalTime;
        // The listener destroys the whole object passed in, not only the CoolDown child.
        cool.Over.AddListener(delegate { Object.Destroy(obj); });
    }
}
