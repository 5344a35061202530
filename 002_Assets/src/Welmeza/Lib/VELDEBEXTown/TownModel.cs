/*
 * Holds one town's state: its level, names, steal and visit counters, role flags, tile grid and
 * stationed roles. LoadFromJson fills it from the map JSON, and LoadFromFriendJson fills it for a
 * friend's town. A static User instance is shared. A static cache of building data, keyed by uid,
 * lets RestoreTownBuildingDatas copy the player's own buildings back into the global building
 * store.
 */
using System.Collections.Generic;
using LitJson;

public class TownModel
{
	public int level = 1;
	public bool IsSwitching;
	public long uid;
	public string town_name;
	public string friend_town_name;
	public string username;
	public FriendRelation relation;
	public VELDEBEXTownType TownType;

	public int steal_count;
	public int steal_can;
	public int buy_times;

	public int next_level_time;

	public Dictionary<string, bool> roles = new Dictionary<string, bool>();
	/// <summary>
	/// The tile grid is indexed first by x and then by y. Find returns null for any cell that is
	/// not present.
	/// </summary>
	public Dictionary<int, Dictionary<int, TileExtra>> designs = new Dictionary<int, Dictionary<int, TileExtra>>();

	public List<RoleModel> roleEffectlist = new List<RoleModel>();

	/// <summary>
	/// IsCanReset reads this shared instance's buy_times, not the buy_times of the instance it is
	/// called on.
	/// </summary>
	public static TownModel User = new TownModel();

	private RoleComparer roleComparer = new RoleComparer();

	#region Cache相關

	protected static Dictionary<long, Dictionary<string, BuildingModel>> CacheDatas = new Dictionary<long, Dictionary<string, BuildingModel>>();

	public bool IsSelf { get { return uid == PlayerModel.user_id; } }

	public bool IsFriend
	{
		get
		{
			return relation == FriendRelation.Follow || relation == FriendRelation.All;
		}
	}

	public bool IsFriendTown
	{
		get
		{
			return TownType == VELDEBEXTownType.Friend;
		}
	}

	/// <summary>
	/// Stores a new dictionary so that later changes to the passed one do not alter the cache, and
	/// replaces any earlier entry for the uid. The BuildingModel objects themselves are shared, not
	/// copied.
	/// </summary>
	public static void CacheBuildingDatas(long uid, Dictionary<string, BuildingModel> datas)
	{
		if (CacheDatas.ContainsKey(uid))
		{
			CacheDatas[uid] = new Dictionary<string, BuildingModel>(datas);
		}
		else
		{
			CacheDatas.Add(uid, new Dictionary<string, BuildingModel>(datas));
		}
	}

	/// <summary>
	/// 重新赋值回自己的BuildingData信息
	/// </summary>
	public static void RestoreTownBuildingDatas()
	{
		// Nothing is restored while the navigation state is None.
		if (VELDEBEXTownHelper.NavigationState == TownNavigationState.None) return;

		if (CacheDatas == null || CacheDatas.Count == 0)
		{
			return;
		}

		// The global store gets a further copy, so later edits there leave the cached copy
		// unchanged.
		if (CacheDatas.TryGetValue(PlayerModel.user_id, out mDatas))
		{
			UserModel<BuildingModel, BuildingConfig>.Datas = new Dictionary<string, BuildingModel>(mDatas);
		}
		else
		{
			Utils.LogError("本地建筑信息缓存失败");
		}
	}

	private static Dictionary<string, BuildingModel> mDatas = new Dictionary<string, BuildingModel>();

	#endregion

	#region 友情偷取

	/// <summary>
	/// 是否可偷取
	/// </summary>
	public bool IsCanSteal
	{
		// Both conditions are needed: steal_can must be exactly 1 and steal_count must be above 0.
		get { return steal_can == 1 && steal_count > 0; }
	}

	#endregion

	#region 城镇巡视

	/// <summary>
	/// 可以重新挖掘粮票巡视巡视
	/// </summary>
	public bool IsCanReset
	{
		// With three cost entries, a reset is allowed while buy_times is 0, 1 or 2.
		get { return User.buy_times < ConfigModel<GameConfigConfig>.User.TownVisitCost.Count; }
	}

	public int ResetCost
	{
		get
		{
			// Only an index from 1 up to the last entry reads the config. Example: with costs
			// [10,20,30], buy_times 1 returns 20, while 0 or 3 returns 50.
			if (buy_times > 0 && buy_times < ConfigModel<GameConfigConfig>.User.TownVisitCost.Count)
			{
				return ConfigModel<GameConfigConfig>.User.TownVisitCost[buy_times];
			}
			return 50;
		}
	}

	#endregion

	/// <summary>
	/// 是否满级
	/// </summary>
	public bool islevelMax
	{
		// The town counts as max level when the config has no row for its current level.
		get { return ConfigModel<TownLvupConfig>.Get(level) == null; }
	}

	public bool IsTownStationed(RoleModel role)
	{
		// An empty or null list means no role is stationed. Otherwise roleComparer decides whether
		// two roles match.
		if (roleEffectlist != null && roleEffectlist.Count > 0)
		{
			return roleEffectlist.ContainsEx(role, roleComparer);
		}
		return false;
	}

	/// <summary>
	/// 获取瓦片数据
	/// </summary>
	public TileExtra Find(int x, int y)
	{
		if (designs.ContainsKey(x) && designs[x].ContainsKey(y))
		{
			return designs[x][y];
		}
		return null;
	}

	/// <summary>
	/// Data清空
	/// </summary>
	public void ResetWithDesignClear()
	{
	}

	#region LoadData

	/// <summary>
	/// 加载设计信息
	/// </summary>
	public void LoadDesign(JsonData json)
	{
		// A null design leaves the current grid untouched. Otherwise the grid is cleared and
		// rebuilt from the list.
		if (json == null) return;
		designs.Clear();
		IList<JsonData> list = json.ToArray();
		foreach (JsonData tileData in list)
		{
			int x = tileData["x"].ToInt();
			int y = tileData["y"].ToInt();

			if (!designs.ContainsKey(x))
			{
				designs[x] = new Dictionary<int, TileExtra>();
			}
			if (!designs[x].ContainsKey(y))
			{
				designs[x][y] = new TileExtra();
			}

			// In "l", the first element is the floor id and the optional second element is an
			// array of [road id, direction code]. With one element, road_id and the neighbour
			// flags keep their new-tile defaults.
			IList<JsonData> floorItem = tileData["l"].ToArray();
			if (floorItem.Count > 0)
			{
				designs[x][y].floor_id = floorItem[0].ToInt();
			}
			if (floorItem.Count > 1)
			{
				IList<JsonData> itemData = floorItem[1].ToArray();
				designs[x][y].road_id = itemData[0].ToInt();
				designs[x][y].direction = itemData[1].ToInt();
			}
		}
	}

	/// <summary>
	/// 从大地图JSON信息读取
	/// </summary>
	public void LoadFromJson(JsonData json)
	{
		level = json["level"].ToInt();
		town_name = json["name"].ToString();
		next_level_time = json["next_level_time"].ToInt();

		roles.Clear();
		// Roles are filled only after the guide is finished; before that the dictionary stays
		// empty.
		if (json["role"] != null && GuideModel.User.Finished)
		{
			var roleList = json["role"].ToObject();
			foreach (KeyValuePair<string, JsonData> dic in roleList)
			{
				roles[dic.Key] = dic.Value.ToBool();
			}
		}

		LoadDesign(json["design"]);

		JsonData guard = json["guard"];
		// When guard is missing, the previously stationed roles are kept.
		if (guard != null)
		{
			roleEffectlist.Clear();
			var arr = guard.ToArray();
			for (int i = 0, max = arr.Count; i < max; i++)
			{
				roleEffectlist.Add(RoleModel.Get(arr[i].ToString()));
			}
		}

		RewardModel.ParseVELDEBEXFriendly(json);
	}

	/// <summary>
	/// 从好友小镇JSON信息读取
	/// </summary>
	public void LoadFromFriendJson(JsonData json)
	{
		// Unlike LoadFromJson, this sets friend_town_name and the steal and visit counters, and it
		// leaves town_name, next_level_time and the stationed roles as they were.
		steal_count = json["steal_count"].ToInt();
		steal_can = json["steal_can"].ToInt();
		buy_times = json["buy_times"].ToInt();
		level = json["level"].ToInt();
		friend_town_name = json["name"].ToString();
		roles.Clear();
		if (json["role"] != null && GuideModel.User.Finished)
		{
			var roleList = json["role"].ToObject();
			foreach (KeyValuePair<string, JsonData> dic in roleList)
			{
				roles[dic.Key] = dic.Value.ToBool();
			}
		}
		LoadDesign(json["design"]);
	}

	#endregion
}
