/*
 * A list of condition units treated as one requirement. CanEnter passes only when each unit
 * passes, and GetConditionDes joins the units' texts. GetViewName picks the screen the player
 * should open to meet the first unit: a non-empty viewName from ConditionConfig wins, and
 * otherwise a built-in table by type is used.
 */
using System;
using System.Collections.Generic;

public class Condition : List<ConditionUnit>
{
    /// <summary>
    /// Returns the first unit, or null when the list is empty. GetViewName reads this unit's type
    /// directly, so it needs at least one unit.
    /// </summary>
    public ConditionUnit Unit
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

    public bool CanEnter()
    {
        // An empty list counts as met. Otherwise the loop stops at the first unit that fails.
        if (this != null && this.Count >= 1)
        {
            foreach (var unit in this)
            {
                if (unit.CanEnter() == false)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The separator goes only between texts; two units with "、" give "a、b".
    /// </summary>
    public string GetConditionDes(string s = ",")
    {
        string str = string.Empty;
        for (int i = 0, iMax = this.Count; i < iMax; i++)
        {
            str += this[i].GetConditionDes();
            if (i < iMax - 1)
            {
                str += s;
            }
        }
        return str;
    }

    public string GetViewName()
    {

        // A configured view name overrides the whole switch below.
        ConditionConfig config = ConditionConfig.GetWithType(Unit.type);
        if (config != null && !string.IsNullOrEmpty(config.viewName))
        {
            
            return config.viewName;
        }
        // Types that only break, and types not listed, fall through to null, meaning no screen is
        // offered.
        switch (Unit.type)
        {
            case ConditionType.Role:
            case ConditionType.Skin:
            case ConditionType.RoleNum:
                return "LotterySelectView";
            case ConditionType.RoleSupLv:
                return "RoleListView";
            case ConditionType.RoleEupLv:
                return "RoleListView";
            case ConditionType.RoleLove:
                return "RoleInfoView";
            case ConditionType.RoleEndingNum:
                    return "RoleListView";
            case ConditionType.RoleCompleteNum:
                    return "RoleListView";
            case ConditionType.Memory:
                break;
            case ConditionType.TownLv:
                return "TownView";
            case ConditionType.UserLv:
                return "QuestView";
            case ConditionType.TrumpGallery:
                return "TrumpListView";
            case ConditionType.Map:
                return "QuestView";
            case ConditionType.MapExplore:
                return "QuestView";
            case ConditionType.MapEvent:
                return "QuestView";
            case ConditionType.Infinity:
                // Infinity logs an error before falling through to null.
                Utils.LogError("[[Condition GetViewName]  ConditionType.Infinity]");
                break;
            case ConditionType.RoleElement:
                break;
            case ConditionType.RoleElementMore:
                break;
            case ConditionType.RoleElements:
                break;
            case ConditionType.MainTrump:
                break;
            case ConditionType.RoleEupNum:
                return "RoleListView";
            case ConditionType.RoleSupNum:
                return "RoleListView";
            case ConditionType.TownLike:
                return "TownView";
            case ConditionType.LoginDays:
                break;
            case ConditionType.Gacha:
                return "LotterySelectView";
            case ConditionType.Cook:
                break;
            case ConditionType.TrumpMake:
                break;
            case ConditionType.MapEventNum:
                return "QuestView";
            case ConditionType.MapEventCount:
            case ConditionType.MapEventCounts:
                return "QuestView";
            case ConditionType.MapSearch:
                return "QuestView";
            case ConditionType.TrumpEupNum:
                return "TrumpListView";
            case ConditionType.TaskComplete:
                break;
            case ConditionType.BuildLv:
                return "TownView";
        }
        return null;
    }


}
