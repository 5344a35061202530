/*
 * Static checks on a RoleModel. Team membership and town stationing are handed to TeamModel and
 * TownModel, and IsMatchCondition evaluates a Condition by grouping its units by ConditionType and
 * requiring every group to pass. RoleComparer lets collections treat two RoleModel instances with
 * the same id as equal.
 */
using System;
using System.Collections.Generic;

public class RoleHelper {
    public static bool IsOnlyInTeam(RoleModel role) {
        int teamNo;
        // RoleInTeam reports membership and the team number. A role outside any team gives false;
        // a role inside one gives true only when that number is 1.
        return TeamModel.RoleInTeam(role, out teamNo) ? teamNo == 1 : false;
    }

    public static bool IsInTeam(RoleModel role) {
        return TeamModel.RoleInTeam(role);
    }

    public static bool IsTownStationed(RoleModel role) {
        return TownModel.User.IsTownStationed(role);
    }

    /// <summary>
    /// A null or empty condition always matches. Otherwise the results are ANDed across types.
    /// Within a type the rule depends on the case: skin and level-like checks need every relevant
    /// unit to hold, while element checks need just one unit to match.
    /// </summary>
    public static Boolean IsMatchCondition(RoleModel role, Condition cond) {
        if (cond == null || cond.Count < 1) {
            return true;   
        }
        // Each type present starts as false and must be set true by its case, so a type with no
        // case in the switch leaves the whole match false.
        Dictionary<ConditionType, Boolean> condResult = new Dictionary<ConditionType, Boolean>();
        Dictionary<ConditionType, List<ConditionUnit>> condSplit = new Dictionary<ConditionType, List<ConditionUnit>>();
        foreach (var item in cond) {
            if (!condResult.ContainsKey(item.type)) {
                condResult.Add(item.type, false);
            }
            if (!condSplit.ContainsKey(item.type)) {
                condSplit.Add(item.type, new List<ConditionUnit>());
            }
            condSplit[item.type].Add(item);
        }
        foreach (var condType in condSplit.Keys) {
            Boolean condUnitResult = true;
            switch (condType) {
                // Role, RoleNum, RoleEndingNum, RoleCompleteNum, RoleStoryDone and RoleElements
                // are not checked against the role here and always pass.
                case ConditionType.Role:
                    condResult[condType] = true;
                    break;
                case ConditionType.Skin:
                    List<ConditionUnit> condListForSkin = condSplit[condType];
                    // Every listed skin must be among the role's skins, and one missing config
                    // fails the whole Skin group.
                    foreach (var item in condListForSkin) {
                        SkinConfig skinConfig = ConfigModel<SkinConfig>.Get(item.values[0]);
                        if (!role.skins.Contains(skinConfig)) {
                            condUnitResult = false;
                            break;
                        }
                    }
                    if (condUnitResult) {
                        condResult[condType] = true;
                    }
                    break;
                case ConditionType.RoleNum:
                    condResult[condType] = true;
                    break;
                case ConditionType.RoleSupLv:
                    List<ConditionUnit> condListForSupLv = condSplit[condType];
                    // Units naming other role ids are skipped, so the group passes if no unit
                    // names this role. Example: a unit with values 1001 and 5, checked against
                    // role id "1001" at level 3, fails because 3 < 5.
                    foreach (var item in condListForSupLv) {
                        if (role.id != item.values[0].ToString()) {
                            continue;
                        }
                        if (role.level < item.values[1]) {
                            condUnitResult = false;
                            break;
                        }
                    }
                    if (condUnitResult) {
                        condResult[condType] = true;
                    }
                    break;
                case ConditionType.RoleEupLv:
                    List<ConditionUnit> condListForEupLv = condSplit[condType];
                    // Same per-id rule as the level check, comparing star against the required
                    // value.
                    foreach (var item in condListForEupLv) {
                        if (role.id != item.values[0].ToString()) {
                            continue;
                        }
                        if (role.star < item.values[1]) {
                            condUnitResult = false;
                            break;
                        }
                    }
                    if (condUnitResult) {
                        condResult[condType] = true;
                    }
                    break;
                case ConditionType.RoleLove:
                    List<ConditionUnit> condListForLove = condSplit[condType];
                    // Same per-id rule again, comparing love against the required value.
                    foreach (var item in condListForLove) {
                        if (role.id != item.values[0].ToString()) {
                            continue;
                        }
                        if (role.love < item.values[1]) {
                            condUnitResult = false;
                            break;
                        }
                    }
                    if (condUnitResult) {
                        condResult[condType] = true;
                    }
                    break;
                case ConditionType.RoleEndingNum:
                    condResult[condType] = true;
                    break;
                case ConditionType.RoleCompleteNum:
                    condResult[condType] = true;
                    break;
                case ConditionType.RoleStoryDone:
                    condResult[condType] = true;
                    break;
                case ConditionType.RoleElement:
                    List<ConditionUnit> condListForElement = condSplit[condType];
                    // Passes as soon as one unit's first value equals the role's element; with no
                    // match the group stays false.
                    foreach (var item in condListForElement) {
                        if (role.Config.element == item.values[0]) {
                            condResult[condType] = true;
                            break;
                        }
                    }
                    break;
                case ConditionType.RoleElementMore:
                    List<ConditionUnit> condListForElementMore = condSplit[condType];
                    // Like RoleElement, but any value in a unit can match, not just the first.
                    foreach (var item in condListForElementMore) {
                        if (item.values.Contains(role.Config.element)) {
                            condResult[condType] = true;
                            break;
                        }
                    }
                    break;
                case ConditionType.RoleElements:
                    condResult[condType] = true;
                    break;
            }
        }
        // A single failed type makes the whole condition fail.
        foreach (var result in condResult.Values) {
            if (!result) {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// Equality compares ids only, so distinct instances with the same id are equal. Two nulls match by
/// reference, and a null against a non-null never matches.
/// </summary>
class RoleComparer : IEqualityComparer<RoleModel> {
    public Boolean Equals(RoleModel x, RoleModel y) {
        if (Object.ReferenceEquals(x, y)) {
            return true;
        }
        if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null)) {
            return false;
        }
        return x.id == y.id;
    }

    public int GetHashCode(RoleModel product) {
        // A null role hashes to 0.
        if (Object.ReferenceEquals(product, null)) {
            return 0;
        }
        int hashProductName = string.IsNullOrEmpty(product.nickname) ? 0 : product.id.GetHashCode();
        int hashProductCode = product.id.GetHashCode();
        return hashProductName ^ hashProductCode;
    }
}
