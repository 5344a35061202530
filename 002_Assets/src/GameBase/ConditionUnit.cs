/*
 * A single requirement checked against the player's saved state. The type field selects the rule
 * and values holds its arguments, usually a config id in values[0] and a threshold or count in
 * values[1]. CanEnter evaluates the rule and Cond applies it only for a subset of types.
 * GetConditionDes builds the displayed text, mostly by filling ConditionConfig templates with
 * names from config tables. Any type without a branch logs an error; CanEnter then treats it as
 * met, and GetConditionDes returns a fallback string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ConditionUnit
{
	public ConditionType type = new ConditionType ();
    /// <summary>
    /// What the arguments mean depends on type. The branches index values[0] and values[1]
    /// directly, so a list shorter than a branch needs throws ArgumentOutOfRangeException.
    /// </summary>
    public List<int> values = new List<int>();

    public bool CanEnter()
    {
        switch (type)
        {
            // Role and Skin pass when the player owns the entry with config id values[0]; the id
            // is looked up as a string, so 12 becomes "12".
            case ConditionType.Role:
                {
                    return UserModel<RoleModel, RoleConfig>.Get(values[0].ToString()) != null;
                }
            case ConditionType.Skin:
                {
					return UserModel<SkinModel, SkinConfig>.Get(values[0].ToString()) != null;
                }
            case ConditionType.RoleNum:
                {
                    // Counts every owned role. For example, values[0] = 5 passes with five or more
                    // roles.
                    return UserModel<RoleModel, RoleConfig>.Count() >= values[0];
                }
            case ConditionType.RoleSupLv:
                {
                    var role = UserModel<RoleModel, RoleConfig>.Get(values[0].ToString());
                    // A role the player does not own fails the level, star and love checks instead
                    // of throwing.
                    if (role == null)
                    {
                        return false;
                    }
                    // RoleSupLv compares level, RoleEupLv compares star and RoleLove compares
                    // love, each with >= values[1]. For example, level 30 against values[1] = 30
                    // passes.
                    return role.level >= values[1];
                }
            case ConditionType.RoleEupLv:
                {
                    var role = UserModel<RoleModel, RoleConfig>.Get(values[0].ToString());
                    if (role == null)
                    {
                        return false;
                    }
                    return role.star >= values[1];
                }
            case ConditionType.RoleLove:
                {
                    var role = UserModel<RoleModel, RoleConfig>.Get(values[0].ToString());
                    if (role == null)
                    {
                        return false;
                    }
                    return role.love >= values[1];
                }
            case ConditionType.RoleEndingNum:
                {
                    int count = 0;
                    // Counts owned roles with story_line set; values[0] = 2 needs at least two
                    // such roles. RoleCompleteNum does the same with all_story_line.
                    foreach (var role in UserModel<RoleModel, RoleConfig>.List(false))
                    {
                        if (role.story_line)
                        {
                            count++;
                        }
                    }
                    return count >= values[0];
                }
            case ConditionType.RoleCompleteNum:
                {
                    int count = 0;
                    foreach (var role in UserModel<RoleModel, RoleConfig>.List(false))
                    {
                        if (role.all_story_line)
                        {
                            count++;
                        }
                    }
                    return count >= values[0];
                }
            case ConditionType.RoleStoryDone:
                {
                    // Every listed story must be Done, and a story that cannot be found fails the
                    // check. An empty values list passes.
                    foreach (var v in values)
                    {
                        StoryModel story = RoleStoryHelper.GetRoleStory(v);
                        if (story == null || story.State != StoryState.Done)//如果任何一个剧情未完成，则判断失败
                        {
                            return false;
                        }
                    }
                    return true;
                }
            case ConditionType.Memory:
                {
                    var list = UserModel<MemoryModel, MemoryConfig>.List(false);
                    // Passes if any owned memory has config_id equal to values[0].
                    foreach (var model in list)
                    {
                        if (model.config_id == values[0])
                        {
                            return true;
                        }
                    }
                    return false;
                }
			case ConditionType.TownLv:
				{
					// TownLv, UserLv and TrumpGallery each pass when the player's value is at
					// least values[0].
					return values[0] <= TownModel.User.level;
				}
			case ConditionType.UserLv:
				{
					return PlayerModel.level >= values[0];
				}
			case ConditionType.TrumpGallery:
				{
					return PlayerModel.trump_gallery >= values[0];
				}
			case ConditionType.Map:
				{
					// Map and MapExplore call members on the looked-up model directly, so the
					// model must exist. MapEvent treats a missing model as not met.
					MapModel map = UserModel<MapModel, MapConfig>.Get(values[0].ToString());
					return map.isFinished();
				}
			case ConditionType.MapExplore:
				{
					// The explore model is looked up by int id here, while Map and MapEvent use
					// the string form.
					MapExploreModel explore = UserModel<MapExploreModel, MapExploreConfig>.Get(values[0]);
					return explore.isExplored;
				}
			case ConditionType.MapEvent:
				{
					MapEventModel mapEvent = UserModel<MapEventModel, MapEventConfig>.Get(values[0].ToString());
					return mapEvent != null && mapEvent.isExplored;
				}
			case ConditionType.Infinity:
				{
					// Infinity never passes.
					return false;
				}
			case ConditionType.RoleElement:
				{
					// RoleElement needs at least one role of element values[0]; RoleElements below
					// needs at least values[1] of them.
					return RoleModel.GetModelsByElement(values[0]).Count > 0;
				}
			case ConditionType.RoleElementMore:
				{
					// RoleElementMore hands the whole values list to RoleModel, so every entry is
					// an element id.
					return RoleModel.IsHaveRoleByElements(values);
				}
			case ConditionType.RoleElements:
				{
					return RoleModel.GetModelsByElement(values[0]).Count >= values[1];
				}
			case ConditionType.BuildingSkill:
				{
					// BuildingSkill passes when any building shares id values[0].
					var model = BuildingModel.GetFirstSameID(values[0]);
					return model != null;
				}
		case ConditionType.BuildLv:
			{
				var model = BuildingModel.GetFromConfigId (values[0]);
				// BuildLv needs the building to exist with level of at least values[1].
				return model != null && model.level >= values [1];
			}
		case ConditionType.BossLv:
			{
				BossActivityModel bossModel = BossActivityModel.GetModelByEventId (values[0]);
				// BossLv checks only the first boss in the event's list; an event with no model
				// fails.
				if (bossModel != null && bossModel.boss_list [0].level >= values [1]) {
					return true;
				}
				return false;
			}
		case ConditionType.BuildLvEqual:
			{
				var model = BuildingModel.GetFromConfigId (values [0]);
				// When values[1] is 0, an unbuilt building (null) also counts. For example, [7, 0]
				// passes when building 7 is missing or at level 0, while [7, 2] needs it built at
				// exactly level 2.
				if (values [1] == 0) {//为0代表未建造
					return model == null || model.level == values [1];
				}
				return model != null && model.level == values [1];
			}
                case ConditionType.HaveNotBuild:
                {
                    var model = BuildingModel.GetFromConfigId(values[0]);
                    // HaveNotBuild passes only when no building exists for that config id.
                    return model == null;
                }
			case ConditionType.StoryNotDone:
				{
					// StoryNotDone and StoryDone are exact opposites on the same story state.
					return StoryModel.Get(values[0]).State != StoryState.Done;
				}
			case ConditionType.StoryDone:
				{
					return StoryModel.Get (values[0]).State == StoryState.Done;
				}
			case ConditionType.HaveNotRole:
				{
					return UserModel<RoleModel, RoleConfig>.Get(values[0]) == null;
				}
			case ConditionType.HaveNotTrump:
				{
					// HaveNotTrump and Trump scan every owned trump by config_id and give opposite
					// results for the same id.
					foreach (var pair in UserModel<TrumpModel, TrumpConfig>.Datas) {
						if (pair.Value.config_id == values[0]) {
							return false;
						}
					}
					return true;
				}
			case ConditionType.Trump:
				{
					foreach (var pair in UserModel<TrumpModel, TrumpConfig>.Datas) {
						if (pair.Value.config_id == values[0]) {
							return true;
						}
					}
					return false;
				}
			case ConditionType.TeamRoleNum:
				{
					// Team counts must match exactly; more or fewer fails.
					return TeamModel.GetRoleNum(values [0]) == values [1];
				}
			case ConditionType.TeamTrumpNum:
				{
					return TeamModel.GetTrumpNum(values [0]) == values [1];
				}
			case ConditionType.HaveNotMapEvent:
				{
					MapEventModel model = UserModel<MapEventModel, MapEventConfig>.Get(values [0].ToString());
					// A missing event and an unexplored event both count as not having it.
					return model == null || model.isExplored == false;
				}
            case ConditionType.HaveNotItem:
            {
                // Passes only at a count of exactly zero.
                return ItemModel.GetCount(values[0]) == 0; //为0代表没有
            }        
            case ConditionType.ItemMoreThan:
            {
                // For example, [id, 3] passes when the player holds three or more of that item.
                return ItemModel.GetCount(values[0]) >= values[1];    
            }           
			case ConditionType.GuideNotFinished:
			{
				return UserModel<GuideModel, GuideConfig>.User.CheckFinished(values[0]);
			}
        }
        // Any type without a case above is logged and then treated as met.
        Utils.LogError("不会出现此判定:" + type.ToString());
        return true;
    }

	public bool Cond(object target)
    {
        // Only the listed types are evaluated through CanEnter; every other type, such as
        // RoleEndingNum or Trump, returns true here.
        switch (type)
        {
            case ConditionType.Role:
            case ConditionType.Skin:
            case ConditionType.RoleNum:


            case ConditionType.RoleSupLv:
            case ConditionType.RoleEupLv:
            case ConditionType.RoleLove:

            case ConditionType.Memory:
            case ConditionType.TownLv:
            case ConditionType.UserLv:
            case ConditionType.Map:
            case ConditionType.MapExplore:
            case ConditionType.MapEvent:
            case ConditionType.Infinity:
            case ConditionType.RoleElement:
            case ConditionType.RoleElementMore:
            case ConditionType.RoleElements:
            case ConditionType.CurrentRoleBup:
            case ConditionType.BuildLv:
		case ConditionType.BossLv:
                return CanEnter();
        }
        return true;
    }

    public string GetConditionDes()
    {
        // Most cases pass the type and the looked-up names or numbers to ConditionConfig.Get,
        // which formats the text. Missing config entries are dereferenced directly.
        switch (type)
        {
            case ConditionType.Role:
                return ConditionConfig.Get(ConditionType.Role, ConfigModel<RoleConfig>.Get(values[0], true).role_name);
            case ConditionType.Skin:
                return ConditionConfig.Get(ConditionType.Skin, ConfigModel<SkinConfig>.Get(values[0], true).name);
            case ConditionType.RoleNum:
                return ConditionConfig.Get(ConditionType.RoleNum, values[0]);
            case ConditionType.RoleSupLv:
                return ConditionConfig.Get(ConditionType.RoleSupLv, ConfigModel<RoleConfig>.Get(values[0], true).role_name, values[1]);
            case ConditionType.RoleEupLv:
                return ConditionConfig.Get(ConditionType.RoleEupLv, ConfigModel<RoleConfig>.Get(values[0], true).role_name, values[1]);
            case ConditionType.RoleLove:
                return ConditionConfig.Get(ConditionType.RoleLove, ConfigModel<RoleConfig>.Get(values[0], true).role_name, values[1]);
            case ConditionType.RoleEndingNum:
                    return ConditionConfig.Get(ConditionType.RoleEndingNum, values[0]);
            case ConditionType.RoleCompleteNum:
                    return ConditionConfig.Get(ConditionType.RoleCompleteNum, values[0]);
            case ConditionType.RoleStoryDone:
                {
                    // Produces one formatted entry per story id, joined with "、". For example, two
                    // ids give "entry1、entry2".
                    var storyName = string.Empty;
                    for (int i = 0; i < values.Count; i++) 
                    {
                        var storyId = values[i];
                        if (i > 0)
                        {
                            storyName += "、";
                        }
                        var diaConfig = ConfigModel<StoryConfig>.Get(storyId,true);
                        // The role name for each entry comes from the role_id in that story's
                        // config.
                        var roleConfig = ConfigModel<RoleConfig>.Get(diaConfig.role_id,true);
                        storyName += ConditionConfig.Get(ConditionType.RoleStoryDone, roleConfig.role_name, diaConfig.name);
                    }
                    return storyName;
                }
            
                
            case ConditionType.Memory:
                return ConditionConfig.Get(ConditionType.Memory, ConfigModel<MemoryConfig>.Get(values[0], true).name);
            case ConditionType.TownLv:
                return ConditionConfig.Get(ConditionType.TownLv, values[0]);

            case ConditionType.UserLv:
                return ConditionConfig.Get(ConditionType.UserLv, values[0]);

            case ConditionType.TrumpGallery:
                Utils.LogError("不会出现此判定");
                // TrumpGallery and MainTrump log an error and return fixed strings instead of a
                // template.
                return "#$df7deb4d$#";

            case ConditionType.MainTrump:
                {
                    Utils.LogError("不会出现此判定");
                    return "#$c29e8c90$#";
                }
            case ConditionType.Map:
                {
                    // Map and MapExplore take their names from the user's model, so that model
                    // must exist. MapEvent reads only config tables.
                    var mapName = UserModel<MapModel, MapConfig>.Get(values[0].ToString()).Config.map_name;
                    return ConditionConfig.Get(ConditionType.Map, mapName);
                }
            case ConditionType.MapExplore:
                {
                    var mapEventName = UserModel<MapExploreModel, MapExploreConfig>.Get(values[0].ToString()).Config.explore_name;
                    return ConditionConfig.Get(ConditionType.MapExplore, mapEventName);
                }

            case ConditionType.MapEvent:
                {
                    var mapEvent = ConfigModel<MapEventConfig>.Get(values[0], true);
                    var explore = ConfigModel<MapExploreConfig>.Get(mapEvent.explore_id, true);
                    // The area tag and area name are joined with no separator and form one
                    // argument; the event name is the second.
                    return ConditionConfig.Get(ConditionType.MapEvent, explore.explore_tag + explore.explore_name, mapEvent.event_name);
                }

            case ConditionType.Infinity:
                {
                    return ConditionConfig.Get(ConditionType.Infinity);
                }
            case ConditionType.RoleElement:
                {
                    // Element ids start at 1 but the sort string index starts at 0, so element 1
                    // reads index 0.
                    var sortString = SortstringConfig.GetString(SortType.Element, values[0] - 1);
                    return ConditionConfig.Get(ConditionType.RoleElement, sortString);
                }
            case ConditionType.RoleElementMore:
                {
                    string sortString = string.Empty;
                    // Element names are joined with commas, with no comma after the last.
                    for (int i = 0; i < values.Count; i++)
                    {
                        if(i == values.Count-1)
                            sortString += SortstringConfig.GetString(SortType.Element, values[i] - 1) ;
                        else
                            sortString += SortstringConfig.GetString(SortType.Element, values[i] - 1) + ",";
                    }

                    return ConditionConfig.Get(ConditionType.RoleElementMore, sortString);
                }
            case ConditionType.RoleElements:
                {
                    var sortString = SortstringConfig.GetString(SortType.Element, values[0] - 1);
                    // RoleElements reuses the RoleElement template and adds the required count as
                    // an extra argument.
                    return ConditionConfig.Get(ConditionType.RoleElement, sortString, values[1]);
                }
            case ConditionType.CurrentRoleEup:
            case ConditionType.CurrentRoleSup:
            case ConditionType.CurrentRoleBup:
                // The three CurrentRole types pass values[0]; CurrentRoleEnd passes no argument.
                return ConditionConfig.Get(type, values[0]);
            case ConditionType.CurrentRoleEnd:
                return ConditionConfig.Get(type);
            case ConditionType.BuildLv:
                {
                    var model = BuildingModel.GetFromConfigId(values[0]);
                    var config = ConfigModel<BuildingConfig>.Get(values[0],true);
                    // An unbuilt building gets a TextConfig text with the building name passed
                    // twice, instead of the level template.
                    if(model == null){
                        return TextConfig.Tr(10200112,config.build_name,config.build_name);
                    }
                    return ConditionConfig.Get(ConditionType.BuildLv, config.build_name, values[1]);
                }
			case ConditionType.BossLv:
				{
					BossActivityModel bossModel = BossActivityModel.GetModelByEventId (values[0]);
					var name = string.Empty;
					EnemyConfig config = null;
					// If the boss data is missing, the name stays empty while the level still
					// comes from values[1].
					if (bossModel != null) {
						config = ConfigModel<EnemyConfig>.Get (bossModel.boss_list [0].bossId,true);
					}
					if (config != null) {
						name = config.Info.enemy_name;
					}
					return ConditionConfig.Get(ConditionType.BossLv, name, values[1]);
				}

			case ConditionType.StoryDone:
				{
					// The text reads StoryTownConfig, while the check in CanEnter reads
					// StoryModel.
					var story = ConfigModel<StoryTownConfig>.Get (values[0],true);
					return ConditionConfig.Get (type, story.name);
				}
			case ConditionType.Share:
				{
					// Share, MultiInviteNum and MultiSupportNum simply pass values[0] to their
					// template.
					return ConditionConfig.Get(type,values[0]);
				}
			
                
            case ConditionType.MultiInviteNum:
                case ConditionType.MultiSupportNum:
                return ConditionConfig.Get(type,values[0]);
        }
        // Unhandled types log an error and return a fixed string with the type name appended.
        Utils.LogError("不会出现此判定"+type.ToString());
        return "#$5fa856f4$#"+type.ToString();
    }

}
