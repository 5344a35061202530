/*
 * Static navigation between the player's own town and other players' towns. UserID and
 * NavigationState remember which town was last entered and how; Reset clears both. JumpToTown with
 * a uid either returns home, restoring building data, or visits another town. A visit first checks
 * the blacklist and whether that town is already shown. It then caches the player's buildings when
 * the navigation state changes to one that needs it, and switches scene. TownModel.User is updated
 * in the switch callback. JumpSourceBuilding sends a building config id either to the building's
 * own jump target or into the town view. Tile.UI finds a building of a given config that sits on
 * an open tile.
 */
using UnityEngine;

public class VELDEBEXTownHelper
{
	/// <summary>
	/// Uid of the town last entered through the uid overload of JumpToTown; 0 means none.
	/// </summary>
	public static long UserID = 0;

	// 当前在小镇的状态
	public static TownNavigationState NavigationState { get; private set; }

	public static void Reset()
	{
		SetTownNavigation(TownNavigationState.None);
		UserID = 0;
	}

	public static void SetTownNavigation(TownNavigationState state)
	{
		NavigationState = state;
	}

	public static void JumpToTown(Callback_Object callback = null)
	{
		// TownModel.User is only updated inside the callback, so it keeps describing the previous
		// town until the switch completes.
		TownScene.SwitchToTown(ret =>
		{
			SetTownNavigation(TownNavigationState.None);
			TownModel.User.uid = PlayerModel.user_id;
			TownModel.User.username = PlayerModel.nickname;
			TownModel.User.TownType = VELDEBEXTownType.Self;

			if (callback != null) callback(ret);
		});
	}

	public static void JumpToTown(long uid, string username, FriendRelation relation, TownNavigationState state, Callback_Object callback = null)
	{
		// A uid of 0 does nothing.
		if (uid == 0) return;

		if (PlayerModel.user_id == uid)
		{
			UserID = uid;
			// Restores the player's building data, which the states below store with
			// CacheBuildingDatas when leaving for another town.
			TownModel.RestoreTownBuildingDatas();
			JumpToTown(callback);
		}
		else
		{
			if (relation == FriendRelation.InMyBlack)
			{
				TextChangedView.AddChangedAndShow(TextConfig.Tr(10200077, username));
				return;
			}

			if (relation == FriendRelation.InOtherBlack)
			{
				TextChangedView.AddChangedAndShow(TextConfig.Tr(10200078, username));
				return;
			}

			// For example, while in friend 42's town, jumping to uid 42 shows a prompt instead of
			// reloading.
			if (UserID == uid)
			{
				TextChangedView.AddChangedAndShow(TextConfig.Tr(10200079));
				return;
			}

			// Caching only happens on a state change, and only for MainToFriendTown,
			// TownToFriendTown, TownProsperityToFriendTown and TownBuildRankToFriendTown. The
			// other states change nothing.
			if (state != NavigationState)
			{
				switch (state)
				{
					case TownNavigationState.None:
						break;
					case TownNavigationState.MainToFriendTown:
						TownModel.CacheBuildingDatas(PlayerModel.user_id, BuildingModel.Datas);
						break;
					case TownNavigationState.MainFriendTownToFriendTown:
						break;
					case TownNavigationState.FriendTownToFriendTown:
						break;
					case TownNavigationState.TownToFriendTown:
						TownModel.CacheBuildingDatas(PlayerModel.user_id, BuildingModel.Datas);
						break;
					case TownNavigationState.TownProsperityToFriendTown:
					case TownNavigationState.TownBuildRankToFriendTown:
						TownModel.CacheBuildingDatas(PlayerModel.user_id, BuildingModel.Datas);
						break;
					default:
						break;
				}
			}

			// IsSwitching is raised before the scene switch and cleared in the callback once the
			// new owner fields are stored.
			TownModel.User.IsSwitching = true;
			TownScene.SwitchToFriendTown(uid, ret =>
			{
				// UserID and the navigation state change only when the callback runs, so until
				// then they still describe the current town.
				UserID = uid;

				SetTownNavigation(state);

				TownModel.User.uid = uid;
				TownModel.User.relation = relation;
				TownModel.User.username = username;
				TownModel.User.TownType = VELDEBEXTownType.Friend;
				TownModel.User.IsSwitching = false;

				if (callback != null) callback(ret);
			});
		}
	}

	public static void JumpSourceBuilding(int cfgid, JumpSourceBuildingFrom jumpFrom = JumpSourceBuildingFrom.Item)
	{
		BuildingModel model = BuildingModel.GetFromConfigId(cfgid);
		if (model != null)
		{
			// A building that exists and has Jump entries enters its jump unit directly. Otherwise
			// the town view path is used, with isCreate showing whether a model was found.
			if (model.Config.Jump.Count > 0)
			{
				model.Config.Jump.Unit.Enter();
			}
			else
			{
				JumpTownView(true, cfgid, jumpFrom);
			}
		}
		else
		{
			JumpTownView(false, cfgid, jumpFrom);
		}
	}

	static void JumpTownView(bool isCreate, int cfgid, JumpSourceBuildingFrom jumpFrom = JumpSourceBuildingFrom.Item)
	{
		// IsOpend returns -1 when TownView is not open. In that case the home town loads first and
		// post-processing runs in its callback; otherwise it runs at once.
		if (Navigation.IsOpend<TownView>() == -1)
		{
			JumpToTown(ret => { JumpSourceBuildingPostProcessing(isCreate, cfgid, jumpFrom); });
		}
		else
		{
			JumpSourceBuildingPostProcessing(isCreate, cfgid, jumpFrom);
		}
	}

	static void JumpSourceBuildingPostProcessing(bool isCreate, int buildID, JumpSourceBuildingFrom jumpFrom = JumpSourceBuildingFrom.Item)
	{
		// A build id of 0 does nothing.
		if (buildID != 0)
		{
			// With no model, BuildingView opens on that id's tab. With a model, the map centres on
			// the building, then opens its jump target, its strengthen view when coming from a
			// task, or its info view.
			if (!isCreate)
			{
				Navigation.OpenViewAsync<BuildingView>(false, ret => { (ret as BuildingView).JumpTab(buildID); });
			}
			else
			{
				BuildingModel model = BuildingModel.GetFromConfigId(buildID);
				if (model != null)
				{
					TilemapInterface.I.MapMovePos(model.Pos, true);

					if (model.Config.Jump.Count > 0)
					{
						NavigateController.JumpTo(model.Config.Jump.Unit, true);
					}
					else if (jumpFrom == JumpSourceBuildingFrom.Task)
					{
						// If BuildMenus is null, no view opens.
						if (TilemapInterface.I.BuildMenus != null)
						{
							TilemapInterface.I.BuildMenus.OpenBuildingStrengthenView(model);
						}
					}
					else
					{
						if (TilemapInterface.I.BuildMenus != null)
						{
							TilemapInterface.I.BuildMenus.OpenBuildingInfoView(model);
						}
					}
				}
			}
		}
	}

}

namespace Tile
{
	public class UI
	{
		public static TileView TileMap;     //当前的地块界面
		public static bool IsSorted;        //围墙需要重新排序

		/// <summary>
		/// Returns the first building with a matching build_id whose tile group is open, in the
		/// enumeration order of Datas. Buildings on closed tiles are skipped, and null means none
		/// qualifies.
		/// </summary>
		public static BuildingModel GetBuildingModel(int config_id)
		{
			foreach (var kv in BuildingModel.Datas)
			{
				if (kv.Value.Config.build_id == config_id)
				{
					var tileGroup = TilemapInterface.I.TileManager.Get(kv.Value.Pos.x, kv.Value.Pos.y);
					if (tileGroup.IsOpen)
					{
						return kv.Value;
					}
				}
			}
			return null;
		}
	}
}
