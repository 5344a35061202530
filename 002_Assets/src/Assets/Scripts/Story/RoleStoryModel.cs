/*
 * Holds one role's stories: role stories indexed by id and by step, special stories by id, the
 * ordered completed line, and the current line story. AddModel fills the indexes. UpdateFromJson
 * then rebuilds state from a server payload: it resets the role stories, marks completed line
 * stories, sets Current, and finally applies special and other open or done lists. Later steps
 * overwrite earlier ones for any story listed twice.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class RoleStoryModel
{
	public Dictionary<int, StoryModel> RoleStorys = new Dictionary<int, StoryModel>();

	public Dictionary<int, StoryModel> RoleSpecialStorys = new Dictionary<int, StoryModel>();

	/// <summary>
	/// Step number maps to the stories at that step. A step's list grows on every AddModel,
	/// duplicates included.
	/// </summary>
	public Dictionary<int, List<StoryModel>> StoryByStep = new Dictionary<int, List<StoryModel>>();

	public List<StoryModel> StoryLines = new List<StoryModel>();

	/// <summary>
	/// Null when no line story is in progress.
	/// </summary>
	public StoryModel Current;

	public RoleStoryModel()
	{
	}

	public void UpdateFromRoleInfo(JsonData json)
	{
	}

	public void UpdateFromJson(JsonData json)
	{
        // Only RoleStorys are reset here; special stories keep their previous state.
        foreach (var kv in RoleStorys)
        {
            kv.Value.State = StoryState.Locked;
            kv.Value.RoleState = RoleStoryType.Other;
        }

        StoryLines.Clear();
        if (json["line"] == null)
        {
            // A current id of 0 with no line list means the whole line is finished, so every role
            // story is marked done.
            if (json["currStory"] ["id"].ToInt() == 0)
            {
                foreach (var kv in RoleStorys)
                {
                    kv.Value.RoleState = RoleStoryType.Line;
                    kv.Value.State = StoryState.Done;
                }
                Current = null;
            }
            else
            {
                //取出ID之前的都已经做完
                StoryConfig c = ConfigModel<StoryConfig>.Get(json["currStory"]["id"].ToInt(), true);
                // Steps before the current story's step are done. A current story at step 3 marks
                // every story in steps 1 and 2. A step missing from StoryByStep throws
                // KeyNotFoundException.
                for (int i = 1; i < c.step; i++)
                {
                    foreach (var item in StoryByStep[i])
                    {
                        item.RoleState = RoleStoryType.Line;
                        item.State = StoryState.Done;
                    }
                }

                RoleStorys[json["currStory"]["id"].ToInt()].RoleState = RoleStoryType.Line;
                RoleStorys[json["currStory"]["id"].ToInt()].State = StoryState.Opend;
                Current = RoleStorys[json["currStory"]["id"].ToInt()];
            }
        }
        else
        {
            // Completed ids are looked up in the global StoryModel.Datas and appended in payload
            // order.
            foreach (var item in json["line"].ToArray())
            {
                var model = StoryModel.Datas[item.ToInt()];
                model.RoleState = RoleStoryType.Line;
                model.Done();
                StoryLines.Add(model);
            }

            if (json["currStory"]["id"].ToInt() != 0)
            {
                RoleStorys[json["currStory"]["id"].ToInt()].RoleState = RoleStoryType.Line;
                RoleStorys[json["currStory"]["id"].ToInt()].State = StoryState.Opend;
                Current = RoleStorys[json["currStory"]["id"].ToInt()];
            }
            else
            {
                Current = null;
            }
        }

		
        // Runs after the line state so that special and other lists take precedence for any id
        // they share with it.
        UpdateExtra(json);
    }

	private void UpdateExtra(JsonData json)
	{
        if (json["specialOpen"] != null)
        {
            foreach (var item in json["specialOpen"].ToArray())
            {
                var model = StoryModel.Datas[item.ToInt()];
                model.Type = StoryType.SpecialStory;
                model.RoleState = RoleStoryType.Special;
                model.Open();
            }
        }

        // Done runs after Open for an id listed as both open and done.
        if (json["specialDone"] != null)
        {
            foreach (var item in json["specialDone"].ToArray())
            {
                var model = StoryModel.Datas[item.ToInt()];
                model.Type = StoryType.SpecialStory;
                model.RoleState = RoleStoryType.Special;
                model.Done();
            }
        }

        if (json["otherOpen"] != null)
        {
            foreach (var item in json["otherOpen"].ToArray())
            {
                var model = StoryModel.Datas[item.ToInt()];
                model.RoleState = RoleStoryType.Other;
                model.Open();
            }
        }

		if (json["otherDone"] != null)
		{
            foreach (var item in json["otherDone"].ToArray())
            {
                var model = StoryModel.Datas[item.ToInt()];
                model.RoleState = RoleStoryType.Other;
                model.Done();
            }
		}
    }

	/// <summary>
	/// Role-type stories go into RoleStorys and their step bucket. Every other type goes into
	/// RoleSpecialStorys. A repeated config id replaces the dictionary entry but is appended to the
	/// step list again.
	/// </summary>
	public void AddModel(StoryModel model)
	{
		StoryConfig config = model.Config as StoryConfig;

        if (model.Type == StoryType.RoleStory)
        {
            RoleStorys[config.id] = model;
            if (StoryByStep.ContainsKey(config.step))
            {
                StoryByStep[config.step].Add(model);
            }
            else
            {
                StoryByStep.Add(config.step, new List<StoryModel>() { model });
            }
        }
        else
        {
            RoleSpecialStorys[config.id] = model;
        }
	}
}
