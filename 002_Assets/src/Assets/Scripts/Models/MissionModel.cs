/*
 * Builds a mission record from server JSON. GetModel passes the data to Create with the key
 * "task_id". updateSimple sets config_id from id, then runs the base update and reads the tab type
 * and refresh type. updateExtra reads the finished flag and the schedule and total progress
 * arrays.
 */
using LitJson;

[ConfigAttr(typeof(TaskConfig))]
public class MissionModel : UserModel<MissionModel, TaskConfig>
{
    public int tab_type;
    public MissionRefreshType refresh_type;
    public bool finish;
    public int[] schedule;
    public int[] total;
    public int EndTime;


    public MissionModel()
    {
    }

    public override void updateSimple(JsonData json)
    {
        // id is parsed before the base update runs, and a non-numeric id throws FormatException.
        config_id = int.Parse(id);
        base.updateSimple(json);
        tab_type = json["type"].ToInt();
        refresh_type = (MissionRefreshType) (json["refresh_type"].ToInt());
    }

    public override void updateExtra(JsonData json)
    {
        base.updateExtra(json);
        // Any value above zero counts as finished.
        finish = (json["finish"].ToInt() > 0);
        schedule = GetIntArray(json["schedule"]);
        total = GetIntArray(json["total"]);
    }

    /// <summary>
    /// Returns null for a null node or an empty array, never an empty int array. For example, [3,5]
    /// gives {3,5}.
    /// </summary>
    private int[] GetIntArray(JsonData data)
    {
        if (data == null) return null;
        var array = data.ToArray();
        var count = array.Count;
        if (count < 1) return null;
        var res = new int[array.Count];
        for (var i = 0; i < count; i++)
            res[i] = array[i].ToInt();
        array.Clear();
        array = null;
        return res;
    }

    public static MissionModel GetModel(JsonData data)
    {
        return Create(data, "task_id");
    }
}
