/*
 * Describes one place an item can be obtained: a building, a map event or a map exploration area,
 * chosen by sourceType and identified by values[0]. It builds a type label and a subtitle, checks
 * whether the player can reach the source now, and navigates there. It also marks sources on main
 * maps or main events, and provides a comparison that lists reachable sources first. SourceList is
 * a list of these with an accessor for the first one.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;

public class SourceUnit
{
    public SourceType sourceType = new SourceType();
    public List<int> values = new List<int>();
    /// <summary>
    /// Both tables are indexed by the type's int value minus one, so value 1 uses entry 0. A value
    /// below 1 or above 3 throws IndexOutOfRangeException.
    /// </summary>
    public static string[] TypeTextStrs = new string[]{
        "#$14b472a9$#",
        "#$d275231d$#",
        "#$d273719c$#",
    };
    public static string[] TipTextStrs = new string[]{
        "#$207b89f1$#",
        "#$163c46d1$#",
        "#$163c46d1$#",
    };

    public string GetTypeStr()
    {
        return TypeTextStrs[(int)sourceType - 1];
    }

    public string GetSubTextStr()
    {
        // values[0] is read before the switch, so even a none source needs at least one value.
        var id = values[0];
        switch(sourceType)
        {
            case SourceType.none:
                break;
            case SourceType.source_build:
                {
                    var config = ConfigModel<BuildingConfig>.Get(id, true);
                    return config.build_name;
                }
            case SourceType.source_map_event:
                {
                    var config = ConfigModel<MapEventConfig>.Get(id, true);
                    var exploreConfig = ConfigModel<MapExploreConfig>.Get(config.explore_id,true);
                    // The map event subtitle has two lines: the event name, then the area tag and
                    // area name separated by two spaces.
                    return config.event_name + "\n" + exploreConfig.explore_tag +"  "+ exploreConfig.explore_name;
                }
            case SourceType.source_map_explore:
                {
                    var config = ConfigModel<MapExploreConfig>.Get(id,true);
                    return config.explore_name + "  " + config.explore_tag;
                }
            default:
                break;
        }
        // Types without their own subtitle, including none, fall back to the type label.
        return TypeTextStrs[(int)sourceType - 1];
    }

    public void Jump()
    {
        var id = values[0];
        switch(sourceType)
        {
            case SourceType.none:
                break;

            case SourceType.source_build:
                {
                    // Building sources are handed to the town helper, with Item given as the
                    // origin.
                    VELDEBEXTownHelper.JumpSourceBuilding(id,JumpSourceBuildingFrom.Item);
                }
                break;
            case SourceType.source_map_event:
                {
                    var config = ConfigModel<MapEventConfig>.Get(id, true);
                    // Event and area jumps both open QuestView on the config's map and area. The
                    // third argument is false for an event and true for an area.
                    QuestView.OpenView(config.map_id, config.explore_id, false, null, true);
                }
                break;
            case SourceType.source_map_explore:
                {
                    var config = ConfigModel<MapExploreConfig>.Get(id, true);
                    QuestView.OpenView(config.map_id, config.explore_id, true, null, true);
                }
                break;
            
        }

    }

	public bool IsMainEvent()
	{
		switch(sourceType)
		{
		case SourceType.none:
		case SourceType.source_build:
			{
				return false;
			}
		case SourceType.source_map_event:
			{
				var config = ConfigModel<MapEventConfig>.Get(values[0], true);
				var explore = ConfigModel<MapConfig>.Get(config.map_id,true);
				// A map whose version_open is exactly "no" counts as main. An event also counts as
				// main when its event_type is 1.
				var isMainMap = explore.version_open == "no";
				var isMain = config.event_type == 1;
				return isMainMap || isMain;
			}
		case SourceType.source_map_explore:
			{
				var config = ConfigModel<MapExploreConfig>.Get(values[0], true);
				var explore = ConfigModel<MapConfig>.Get(config.map_id,true);
				return explore.version_open == "no" ;
			}
			
		}
		return false;
	}

    public string GetTipText()
    {
        return TipTextStrs[(int)sourceType - 1];
    }
    public bool CanJump()
    {
        // A building needs level 1 or above. An event needs an owned event whose map is open and
        // which CanShow allows. An area needs an owned, finished area on an open map. The none
        // type and any other type return false.
        var id = values[0];

        switch(sourceType)
        {
            case SourceType.none:
                break;
            case SourceType.source_build:
                {
                    var model = BuildingModel.GetFromConfigId(id);
                    return model != null && model.level >= 1;
                }
            case SourceType.source_map_event:
                {
                    var model = UserModel<MapEventModel, MapEventConfig>.Get(id.ToString());
                    if (model == null)
                    {
                        return false;
                    }
                    var map = UserModel<MapModel, MapConfig>.Get(model.Config.map_id.ToString());
                    return map!=null && map.isOpen && model != null && model.CanShow();
                }
            case SourceType.source_map_explore:
                {

                    var model = UserModel<MapExploreModel, MapExploreConfig>.Get(id);
                    if (model == null)
                    {
                        return false;
                    }
                    var map = UserModel<MapModel, MapConfig>.Get(model.Config.map_id.ToString());
                    return map!=null && map.isOpen && model.IsFinished() && model != null;
                }
        }
        return false;
    }
    
    /// <summary>
    /// Comparison for List.Sort: reachable sources come first, then ascending id. For example, with
    /// an unreachable id 3 and a reachable id 9, d2.CompareTo(d1) is 1, so id 9 sorts ahead of id
    /// 3.
    /// </summary>
    public static int Sort(SourceUnit a1,SourceUnit a2)
    {
        var d1 = a1.CanJump();
        var d2 = a2.CanJump();
        if(d1!=d2)
        {
            return d2.CompareTo(d1);
        }
        return a1.values[0].CompareTo(a2.values[0]);
    }
}

public class SourceList:List<SourceUnit>
{

    /// <summary>
    /// Returns the first source, or null when the list is empty.
    /// </summary>
    public SourceUnit Unit
    {
        get
        {
            if (this.Count > 0)
            {
                return this[0];
            }
            return null;
        }
    }
}
