/*
 * A plain data row for one encounter on a map: the enemies' level and waves, artwork, map position
 * as raw JSON, the follow-up script, limits and cost.
 */
using LitJson;

/// <summary>
/// 地图遭遇战
/// </summary>
public class MapEncounterConfig : ConfigModel<MapEncounterConfig>
{
    public int event_id;
    public int map_id;
    public string name;
    public string description;
    public int enemy_level;
    public int enemy_wave;
    public int is_rare;             //是否稀有
    public string pic_name_bg;
    public string pic_name_fg;
    public JsonData position;       //地图上的位置
    public string script_after;     //战斗胜利后的剧情
    public int times;               //可挑战次数，小于0为不限
    public int times_limit;         //出现后的持续时间（秒）
    public Cost Cost;
}
