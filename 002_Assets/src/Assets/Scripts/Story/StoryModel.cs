/*
 * Builds the story records from two config tables and keeps them in shared static registries.
 * InitWithConfig clears everything, then files each StoryConfig entry under its role and each
 * StoryTownConfig entry under its type dictionary and its type_son group, sorting every group by
 * config id. UpdateStoryTownOpened then walks those groups to unlock the next playable story.
 * GetLastStory depends on that sorted group order and on each story's index or step. Every lookup
 * reads the static dictionaries, so InitWithConfig must run before any of them.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class StoryModel
{
	/// <summary>
	/// Holds every story from both config tables under its config id; Datas.Add throws if the two
	/// tables share an id.
	/// </summary>
	public static Dictionary<int, StoryModel> Datas = new Dictionary<int, StoryModel>();
	
	public static Dictionary<int, RoleStoryModel> RoleStorys= new Dictionary<int, RoleStoryModel>();

    public static Dictionary<int, StoryModel> TownStorys = new Dictionary<int, StoryModel>();

    public static Dictionary<int, StoryModel> MainStorys = new Dictionary<int, StoryModel>();

    public static Dictionary<int, StoryModel> ActivityStorys = new Dictionary<int, StoryModel>();

    public static Dictionary<int, List<StoryModel>> StoryWithTypeSon = new Dictionary<int, List<StoryModel>>();

    public StoryState State;

    public StoryType Type;

    public RoleStoryType RoleState;

    public IStoryConfig Config;

    public int done_time;

    public StoryTownConfig StoryTownConfig;

    public StoryConfig StoryRoleConfig;

    /// <summary>
    /// True for any state at or after Opend in StoryState's declared order.
    /// </summary>
    public bool isOpen
    {
        get { return State >= StoryState.Opend; }
    }

    /// <summary>
    /// Builds a new list on each read, ordered by config id.
    /// </summary>
    public static List<StoryModel> SpecialModels
    {
        get
        {
            List<StoryModel> list = new List<StoryModel>();
            foreach (var kv in Datas)
            {
                if (kv.Value.Type == StoryType.RoleSpecialStory || kv.Value.Type == StoryType.SpecialStory)
                {
                    list.Add(kv.Value);
                }
            }
            list.Sort((a, b) => a.Config.get_id().CompareTo(b.Config.get_id()));
            return list;
        }
    }
	
	public StoryModel()
	{
	}

	public static void Clear()
	{
		Datas.Clear();
        RoleStorys.Clear();
        TownStorys.Clear();
        MainStorys.Clear();
        // The helper's list is filled in InitWithConfig, so it is cleared here with the rest.
        MainStoryHelper.MainStorys.Clear();
        ActivityStorys.Clear();
        StoryWithTypeSon.Clear();
	}

    public RoleModel GetRoleModel()
    {
       return UserModel<RoleModel, RoleConfig>.Get(Config.get_role_id());
    }

    public static StoryModel Get(int id)
    {
        if (Datas.ContainsKey(id))
        {
            return Datas[id];
        }
        return null;
    }

    /// <summary>
    /// Both branches treat index and step as 1-based positions, so the previous story sits at
    /// position minus 2. For example, index 3 returns group element 1, which is the second story.
    /// </summary>
    public StoryModel GetLastStory()
    {
        if (StoryTownConfig != null)
        {
            if (StoryTownConfig.index == 1)
                return null;

            return StoryWithTypeSon[StoryTownConfig.type_son][StoryTownConfig.index - 2];
        }
        else if (StoryRoleConfig != null)
        {
            if (StoryRoleConfig.step == 1 || RoleStorys[StoryRoleConfig.role_id].StoryLines.Count == 0)
                return null;

            return RoleStorys[StoryRoleConfig.role_id].StoryLines[StoryRoleConfig.step - 2];
        }

        return null;
    }

    /// <summary>
    /// Works in place on the lists sorted by InitWithConfig.
    /// </summary>
    public static void UpdateStoryTownOpened()
    {
        //每个类关卡更新下
        foreach (KeyValuePair<int, List<StoryModel>> kv in StoryWithTypeSon)
        {
            // Every story in group 999 is marked done, with no unlocking step.
            if (kv.Key == 999)
            {
                foreach (StoryModel story in kv.Value)
                {
                    story.Done();
                }
                continue;
            }

            // Opens the first non-done story that follows any done one, then stops. For example,
            // [Done, Done, Locked, Locked] opens the third story, and [Locked, Done, Locked] opens
            // only the third.
            bool foundDone = false;
            foreach (StoryModel story in kv.Value)
            {
                if (story.State == StoryState.Done)
                {
                    foundDone = true;
                }
                else if (foundDone)
                {
                    story.State = StoryState.Opend;
                    break;
                }
            }

            // With nothing done, the group's first story opens. Every group holds at least one
            // story, because groups are only created when a story is added.
            if (!foundDone)
            {
                kv.Value[0].State = StoryState.Opend;
            }
        }
    }

    public static void InitWithConfig()
	{
		Clear();
		foreach (var kv in ConfigModel<StoryConfig>.Datas)
		{
			StoryModel model = new StoryModel();
            model.Config = kv.Value;
            model.StoryRoleConfig = kv.Value;
            // Only type 1 counts as a normal role story; every other value becomes special. State
            // is left at its default.
            model.Type = kv.Value.type == 1 ? StoryType.RoleStory : StoryType.RoleSpecialStory;

			Datas.Add(kv.Key, model);

			if (!RoleStorys.ContainsKey(kv.Value.role_id))
			{
				RoleStorys[kv.Value.role_id] = new RoleStoryModel();
			}
			RoleStorys[kv.Value.role_id].AddModel(model);
        }

        foreach (var kv in ConfigModel<StoryTownConfig>.Datas)
        {
            StoryModel model = new StoryModel();
            model.Config = kv.Value;
            model.StoryTownConfig = kv.Value;
            model.State = StoryState.Locked;
            // Types other than 1, 2 or 3 are stored only in Datas and their type_son group, and
            // Type keeps its default.
            if (kv.Value.type == 1)
            {
                model.Type = StoryType.TownStory;
                TownStorys[kv.Key] = model;
            }
            else if (kv.Value.type == 2)
            {
                model.Type = StoryType.MainStory;
                MainStorys[kv.Key] = model;
                MainStoryHelper.MainStorys.Add(model);
            }
            else if (kv.Value.type == 3)
            {
                model.Type = StoryType.ActivityStory;
                ActivityStorys[kv.Key] = model;
            }

            Datas.Add(kv.Key, model);

            List<StoryModel> tempStorys = null;
            if (!StoryWithTypeSon.ContainsKey(model.StoryTownConfig.type_son))
            {
                tempStorys = new List<StoryModel>();
                StoryWithTypeSon[model.StoryTownConfig.type_son] = tempStorys;
            }
            else
            {
                 tempStorys = StoryWithTypeSon[model.StoryTownConfig.type_son];
            }

            tempStorys.Add(model);

        }

        // Sorting by id fixes the order that GetLastStory and UpdateStoryTownOpened index into.
        foreach (var kv in StoryWithTypeSon)
        {
            kv.Value.Sort((StoryModel a, StoryModel b) =>
            {
                return a.Config.get_id().CompareTo(b.Config.get_id());
            });
        }

        MainStoryHelper.MainStorys.Sort((StoryModel a, StoryModel b) =>
        {
            return (a.Config as StoryTownConfig).index.CompareTo((b.Config as StoryTownConfig).index);
        });
    }

	public static RoleStoryModel GetRoleStory(int id)
	{
		return RoleStorys[id];
	}

	/// <summary>
	/// With no current story, an item is needed only if this one is locked. Otherwise it is needed
	/// when this story's step lies beyond the current one's.
	/// </summary>
	public bool NeedUseItem(StoryModel current)
	{
		if (current==null)
		{
            if (State == StoryState.Locked)
            {
                return true;
            }
            return false;
		}
		if (current==this)
		{
			return false;
		}
		return Config.get_step()>current.Config.get_step();
	}

	public void Done()
	{
		State = StoryState.Done;
	}

	public void Open()
	{
		State = StoryState.Opend;
	}
}
