/*
 * Drives story progress against the server: it opens a story, reports its end through the endpoint
 * matching its type, and loads role and town story records. The static CurrentAVG is the story in
 * play. StoryOpen sets it and StoryOver plus each end handler reads it, so it must be assigned
 * before a story is ended. Choices made during a role's line story are gathered in Selects and
 * sent when that story ends. Reward data from finished stories is handed to RewardModel.
 */
using LitJson;
using System.Collections.Generic;
/// <summary>
/// 剧情
/// </summary>
public class StoryRequest : Request
{
    /// <summary>
    /// Choice indices for the current line story, sent in list order by StoryLineDone.
    /// </summary>
    public static List<int> Selects = new List<int>();

    public static string RewardTip;

    /// <summary>
    /// 武将故事列表
    /// </summary>
    /// <param name="role_id"></param>
    public static void GetRoleStoryList(string role_id)
    {
        PostData data = new PostData();
        data.Add("role_id", role_id);
        Post("Story/StoryList", data, (jd) =>
        {
            // The role id string is parsed to an int to find that role's story model, which is
            // then updated from the whole response.
            RoleStoryModel rsm = StoryModel.GetRoleStory(role_id.ToInt());
            rsm.UpdateFromJson(jd);
        });
    }


    /// <summary>
    /// 剧情结束
    /// </summary>
    public static void StoryOver()
    {
        // A story already in the Done state posts nothing; only the local Story_StoryLineDone
        // message is sent.
        if (CurrentAVG.State == StoryState.Done)
        {
            SendMessage("Story_StoryLineDone", "__");
            return;
        }

        // Role stories split into line and other endpoints, while main, town and activity stories
        // share TownStoryMark; any other type does nothing.
        switch (CurrentAVG.Type)
        {
            case StoryType.RoleStory:
                {
                    if (CurrentAVG.RoleState == RoleStoryType.Line)
                    {
                        StoryLineDone();
                    }
                    else
                    {
                        StoryOtherDone();
                    }
                    break;
                }
            case StoryType.SpecialStory: //特殊剧情
                {
                    StorySpecialDone();
                    break;
                }
            case StoryType.MainStory:
            case StoryType.TownStory:
            case StoryType.ActivityStory:
                {
                    TownStoryOver();
                    break;
                }
            default:
                break;
        }

    }

    /// <summary>
    /// 武将角色剧情
    /// </summary>
    public static void StoryLineDone()
    {
        // Selects becomes a JSON array string; for example, choices 2 then 0 give [2,0].
        JsonData array = new JsonData();
        array.SetJsonType(JsonType.Array);
        for (int i = 0, max = Selects.Count; i < max; i++)
        {
            array.Add(Selects[i]);
        }
        PostData data = new PostData();
        data.Add("story_id", CurrentAVG.Config.get_id());
        data.Add("select", array.ToJson());
        data.Add("role_id", CurrentAVG.Config.get_role_id());
        Post("Story/StoryLineDone", data, o =>
        {
            // The response's nextStory goes to RoleStoryHelper with the role id before rewards are
            // loaded.
            RoleStoryHelper.LineDone(CurrentAVG, o["nextStory"], CurrentAVG.Config.get_role_id());
            ParserReward(o);
        });
    } //剧情完成

    /// <summary>
    /// 特殊武将剧情
    /// </summary>
    public static void StorySpecialDone()
    {
        PostData data = new PostData();
        data.Add("story_id", CurrentAVG.Config.get_id());

        Post("Story/StorySpecialDone", data, o =>
        {
            // Only a reply whose user_role is a non-empty array counts; otherwise the story is not
            // marked done and no reward is loaded. IsArray is tested first so a top-level array is
            // never indexed by key.
            if (o.IsArray || o["user_role"] == null || !o["user_role"].IsArray || o["user_role"].ToArray().Count == 0)
            {
                return;
            }
            CurrentAVG.Done();
            ParserReward(o);
        });
    }

    /// <summary>
    /// 打开武将剧情
    /// </summary>
    /// <param name="model"></param>
    public static void StoryOpen(StoryModel model)
    {
        CurrentAVG = model;
        PostData data = new PostData();
        data.Add("story_id", CurrentAVG.Config.get_id());

        Post("Story/StoryOpen", data,
            (o) =>
            {
                // Only the local state changes, once the server answers.
                CurrentAVG.State = StoryState.Opend;
            });
    }

    /// <summary>
    /// 武将角色剧情
    /// </summary>
    public static void StoryOtherDone()
    {
        PostData data = new PostData();
        data.Add("story_id", CurrentAVG.Config.get_id());
        Post("Story/StoryOtherDone", data, (o) =>
        {
            if (o.IsArray || o["user_role"] == null || !o["user_role"].IsArray || o["user_role"].ToArray().Count == 0)
            {
                return;
            }
            // Same guard as the special-story handler: no non-empty user_role array means no Done
            // and no reward.
            CurrentAVG.Done();
            ParserReward(o);
        });
    } //剧情完成

    public static void ParserReward(JsonData data)
    {
        RewardModel.LoadResponseData(data);
    }

    public static StoryModel CurrentAVG;

    /// <summary>
    /// 获取角色剧情
    /// </summary>
    /// <param name="callback"></param>
    public static void GetAllRoleStories(Callback callback)
    {
        Post("Story/RoleStoryView", null, (ret) =>
        {
            // Each key of the returned object is a role id, and its value updates that role's
            // story model.
            foreach (KeyValuePair<string, JsonData> data in ret.ToObject())
            {
                RoleStoryModel model = StoryModel.GetRoleStory(data.Key.ToInt());
                model.UpdateFromJson(data.Value);
            }

            if (callback != null)
            {
                callback();
            }
        });
    }


    public static void GetAllTownStories(Callback callback)
    {
        Post("Story/TownStoryRecord", null, (ret) =>
        {
            // Only an object-shaped record is read, each key being a story id marked done; opened
            // town stories are recomputed either way.
            if (ret["record"] != null && !ret["record"].IsArray)
            {
                foreach (KeyValuePair<string, JsonData> data in ret["record"].ToObject())
                {
                    StoryModel model = StoryModel.Get(data.Key.ToInt());
                    model.Done();
                }
            }
            StoryModel.UpdateStoryTownOpened();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 普通剧情 结束接口
    /// </summary>
    public static void TownStoryOver()
    {
        PostData data = new PostData();
        data.Add("story_id", CurrentAVG.Config.get_id());
        Post("Story/TownStoryMark", data, (ret) =>
        {
            // Stamps server time as done_time and marks the story done before recomputing open
            // town stories, then refreshes the story red dot and loads rewards.
            CurrentAVG.done_time = GameTimeTool.ServerTime();
            CurrentAVG.Done();
            StoryModel.UpdateStoryTownOpened();
            ModelMgr.GetInstance().GetModel<RedDotDataModel>().TriggerStoryRedDot();
            RewardModel.LoadResponseData(ret);
        });
    }
}
