/*
 * Keeps the player's dispatched quests in a static dictionary keyed by explore id, filled from
 * server JSON. Init replaces the whole set and stores the time cap. SetAutoQuest adds one quest
 * and marks its role busy through RoleStateHelper. CancelAutoQuest clears that role state, records
 * the role in LastAutoQuestRoleId and removes the entry. The query methods check whether a role is
 * out, whether the count reached the level's limit, and whether any quest has ended by server
 * time.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class AutoQuestModel
{
    public int explore_id;
    public string role_id;
    public int endtime;
    public int time_index;
    public int cd;


    //可以派遣任务的时间上限
    public static int quest_total_time;

    public static Dictionary<int, AutoQuestModel> AutoQuestDict = new Dictionary<int, AutoQuestModel>();

    //最后一次派遣的Roleid
    public static string LastAutoQuestRoleId = "0";

    #region UI逻辑

    /// <summary>
    /// Copies the five server fields into this instance; a null value leaves every field at its
    /// default, so explore_id stays 0.
    /// </summary>
    private void Update(JsonData value)
    {
        if (value == null) return;

        explore_id = value["explore_id"].ToInt();
        role_id = value["role_id"].ToString();
        endtime = value["endtime"].ToInt();
        time_index = value["time_index"].ToInt();
        cd = value["cd"].ToInt();
    }

    public static void Init(JsonData data, JsonData user_base)
    {
        quest_total_time = user_base["auto_quest_time"].ToInt();
        var datas = data.ToArray();

        // Clearing first means a fresh Init never collides with keys left from an earlier load.
        AutoQuestDict.Clear();
        foreach (var quest in datas)
        {
            var model = new AutoQuestModel();
            model.Update(quest);

            // Add throws if two entries in the array share an explore_id.
            AutoQuestDict.Add(model.explore_id, model);
        }
    }


    public static void SetAutoQuest(int explore_id, JsonData data)
    {
        var quest = new AutoQuestModel();
        quest.Update(data["auto_quest"]);

        // Keyed by the explore_id argument, not the parsed field, and Add throws if that slot is
        // already taken.
        AutoQuestDict.Add(explore_id, quest);
        RoleStateHelper.AddState(int.Parse(AutoQuestDict[explore_id].role_id), RoleUseFor.AutoQuest);
    }

    public static void CancelAutoQuest(int explore_id)
    {
        // The role is read before Remove, since it is gone afterwards; an unknown explore_id
        // throws.
        LastAutoQuestRoleId = AutoQuestDict[explore_id].role_id;
        RoleStateHelper.RemoveState(int.Parse(AutoQuestDict[explore_id].role_id));
        AutoQuestDict.Remove(explore_id);


    }

    /// <summary>
    /// 玩家是否正在进行派遣
    /// </summary>
    /// <param name="role_id"></param>
    /// <returns></returns>
    public static bool RoleInAutoQuest(string role_id)
    {
        foreach (var item in AutoQuestDict)
        {
            if (item.Value.role_id == role_id)
            {
                return true;
            }
        }
        return false;
    } 


    public static bool CheckQuestMax()
    {
        var config = ConfigModel<UserLvupConfig>.Get(PlayerModel.level);
        int mepExplore = config.map_explore;
        // For example, with map_explore 3 at the current level, three quests already give true.
        if (AutoQuestDict.Count >= mepExplore)
        {
            return true;
        }
        return false;
    }

    public static bool HaveCompleted()
    {
        if (AutoQuestDict.Count > 0)
        {
            int currentTime = GameTimeTool.ServerTime();
            var list = AutoQuestDict.Values;
            foreach (var item in list)
            {
                // An end time equal to the current server time already counts as completed.
                if (item.endtime <= currentTime)
                {
                   return true;
                }
            }
            return false;
        }
        return false;
    }
    #endregion
}
