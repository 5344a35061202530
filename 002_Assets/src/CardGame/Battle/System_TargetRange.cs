/*
 * Turns a target-range string into a list of filters, then applies those filters to battle
 * entities and appends the chosen targets to a list the caller supplies. Create parses the string
 * once into a Com_TargetRange. Get walks its filters in order and, for each one, picks the
 * friendly or opposing dictionary from ECS.EntityManager. It then collects the living entities
 * that IgnoreTarget lets through and sorts, trims, samples or thresholds them by filter type.
 * Results from all filters pile up in the same list, so one entity can appear more than once.
 * Distance measures horizontal gaps between Spine unit positions and backs IsInAttackRange, the
 * near/far filters and the nearest/farest ordering; after each opposing-team filter, a taunt buff
 * on the source can swap the taunter into the result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CardGame.Battle
{
    /// <summary>
    /// Holds the parsing and selection logic for battle targets; it declares no fields and reads
    /// entities, parameters and buffs through ECS.
    /// </summary>
    public class System_TargetRange : BattleECSSystem
    {
        /// <summary>
        /// Parses entries of the form "type:team:value", separated by semicolons, into one filter
        /// per entry, in the order Get later applies them. For example, "self;nearest:1:2" yields a
        /// self filter and a nearest filter with IsActorTeam false and Value 2.
        /// </summary>
        public Com_TargetRange Create(string target_range)
        {
            Com_TargetRange target = new Com_TargetRange();
            // Each piece between semicolons is one filter; a trailing semicolon leaves an empty
            // piece, and Enum.Parse throws ArgumentException on an empty string.
            string[] sArray = target_range.Split(';');
            for (int i = 0; i < sArray.Length; i++)
            {
                // Fields within an entry are split on colons; how many fields are read depends on
                // the type parsed from the first one.
                string[] values = sArray[i].Split(':');
                Com_Filter filter = new Com_Filter();
                // The first field must exactly match a TargetRangeType member name, with the same
                // case; Enum.Parse throws ArgumentException for an unknown name, so one bad entry
                // aborts the whole parse.
                filter.Type = (Com_TargetRange.TargetRangeType)System.Enum.Parse(typeof(Com_TargetRange.TargetRangeType), values[0].ToString());
                switch (filter.Type)
                {
                    // self reads no further fields and always counts as the acting side, because
                    // Get adds src itself for this type.
                    case Com_TargetRange.TargetRangeType.self:
                        filter.IsActorTeam = true;
                        break;
                    case Com_TargetRange.TargetRangeType.all:
                    case Com_TargetRange.TargetRangeType.all_ignoreself:
                        // The second field selects the side: "0" means the actor's own team and
                        // any other text means the opposing team. Entries of these types need at
                        // least two fields, or the index throws IndexOutOfRangeException.
                        filter.IsActorTeam = values[1] == "0";
                        break;
                    default:
                        // Every other type needs a third field, Value. Depending on the type it is
                        // a count for the sorting and random types, a threshold for the
                        // large/small and near/far types, an element to match, or a band number
                        // for station.
                        filter.IsActorTeam = values[1] == "0";
                        filter.Value = values[2].ToInt();
                        break;
                }
                target.Filter.Add(filter);
            }
            // Returns a new Com_TargetRange; an input with no semicolon still yields exactly one
            // filter.
            return target;
        }
        /// <summary>
        /// With onlyx the result is only the horizontal gap and height is ignored; otherwise it is
        /// the straight-line distance, e.g. dx 3 and dy 4 give Pow(25, 0.5) = 5. Every call in this
        /// class passes onlyx as true.
        /// </summary>
        float Distance(BattleEntity a, BattleEntity b, bool onlyx)
        {
            if (onlyx)
            {
                return Mathf.Abs(a.Spine.Unit.transform.localPosition.x - b.Spine.Unit.transform.localPosition.x);
            }
            float dx = a.Spine.Unit.transform.localPosition.x - b.Spine.Unit.transform.localPosition.x;
            float dy = a.Spine.Unit.transform.localPosition.y - b.Spine.Unit.transform.localPosition.y;
            return Mathf.Pow(dx * dx + dy * dy, 0.5f);
        }

        /// <summary>
        /// Passes when the horizontal gap minus the target's boundsWidth does not exceed the
        /// source's attackRange. With x positions 100 and 500, boundsWidth 50 and attackRange 350,
        /// 400 - 50 = 350 passes because the test is inclusive. near_than uses the same formula
        /// with the filter value in place of attackRange.
        /// </summary>
        public bool IsInAttackRange(BattleEntity src,BattleEntity dst)
        {
            float dis = Distance(src, dst, true);
            if (dis - dst.Unit.boundsWidth <= src.Unit.attackRange)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies each filter of targets in list order and appends matches to ret without clearing
        /// it. Entries already in ret from the caller or from earlier filters stay, and an entity
        /// matched by two filters is added twice. team is the actor's side, where only 0 versus any
        /// other value matters; buffType goes to IgnoreTarget, and BuffType.none turns that
        /// exclusion off.
        /// </summary>
        public void Get(BattleEntity src,Com_TargetRange targets, int team, List<BattleEntity> ret, BuffType buffType)
        {
            foreach (Com_Filter filter in targets.Filter)
            {
                // Marks where this filter's additions begin; the sort and trim steps touch only
                // ret from this index on, so entries added earlier keep their place.
                int start = ret.Count;
                int filterTeam = team;
                if(!filter.IsActorTeam)
                {
                    // Flips to the opposing side: team 0 becomes 1 and any other value becomes 0.
                    filterTeam = team == 0 ? 1 : 0;
                }
                // Side 0 reads the users dictionary and any other side reads GetEnemys(). The
                // order in which foreach yields their entries decides the order of unsorted
                // results and the order in which random sampling visits entities.
                Dictionary<int, BattleEntity> TargetCollection = filterTeam == 0 ?
                    ECS.EntityManager.users : ECS.EntityManager.GetEnemys();
                switch (filter.Type)
                {
                    // Takes every living, non-ignored entity of the chosen side, which includes
                    // src when that side is the actor's.
                    case Com_TargetRange.TargetRangeType.all:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    // Same as all, except src is left out by reference comparison.
                    case Com_TargetRange.TargetRangeType.all_ignoreself:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death && target != src)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    // Adds only src, and only while it is alive; neither the side's dictionary nor
                    // IgnoreTarget is consulted here.
                    case Com_TargetRange.TargetRangeType.self:
                        if (src.Status.action != Com_Status.Action.Death)
                        {
                            ret.Add(src);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.random_ignoreself:
                        {
                            // Value is the number of picks wanted. It is held as a float so that
                            // randomCount / totalCount divides in floating point instead of
                            // truncating to 0.
                            float randomCount = filter.Value;
                            //总数为10   随机数为 5  则 循环执行10次    命中的概率为  当前数量/总数  = 0.5   
                            // 依次减少 总数 与 随机数
                            int totalCount = TargetCollection.Count;
                            // totalCount starts at the full dictionary size, and every visited
                            // entry lowers it by one whether it is ignored, dead, self, picked or
                            // passed over. At the probability test it therefore equals the number
                            // of entries left, counting the current one.
                            foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                            {
                                BattleEntity target = data.Value;
                                if (IgnoreTarget(target, buffType))
                                {
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                //跳过自己或者已经死亡的对象
                                if (target.Status.action == Com_Status.Action.Death || target == src)
                                {
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                // The chance is picks left over entries left. With 2 picks and 2
                                // entries left, 2/2 = 1 and NextDouble, which is always below 1,
                                // never fails, so both are taken. Once randomCount reaches 0
                                // nothing more is added. Because ignored and dead entries count in
                                // totalCount, the number picked can come out below Value.
                                if (Utils.Rand.NextDouble() < randomCount / totalCount)
                                {
                                    ret.Add(target);
                                    randomCount--;
                                    totalCount--;
                                    // Breaking at zero only ends the loop after the last entry,
                                    // where the foreach would stop anyway.
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }

                                }
                                else
                                {
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    // Same sampling as random_ignoreself, except src may be picked when it is on
                    // the scanned side.
                    case Com_TargetRange.TargetRangeType.random:
                        {
                            float randomCount = filter.Value;
                            int totalCount = TargetCollection.Count;
                            foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                            {
                                BattleEntity target = data.Value;
                                if (IgnoreTarget(target, buffType))
                                {
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                //跳过已经死亡的对象
                                if (target.Status.action == Com_Status.Action.Death)
                                {
                                    // Dead entries are counted off without a draw, keeping
                                    // totalCount equal to the entries still to visit.
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                if (Utils.Rand.NextDouble() < randomCount / totalCount)
                                {
                                    ret.Add(target);
                                    randomCount--;
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }

                                }
                                else
                                {
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    // Like random, but the inner while can pick the same living entity several
                    // times; each pick uses up one from both counters.
                    case Com_TargetRange.TargetRangeType.random_canrepeat:
                        {
                            float randomCount = filter.Value;
                            int totalCount = TargetCollection.Count;
                            foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                            {
                                BattleEntity target = data.Value;
                                if (IgnoreTarget(target, buffType))
                                {
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                //跳过已经死亡的对象
                                if (target.Status.action == Com_Status.Action.Death)
                                {
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                // Worked case: Value 3 with 2 entries left gives 3/2, which always
                                // hits. The entity is added, the counters drop to 2 and 1, and 2/1
                                // hits again, adding it a second time. The counters then reach 1
                                // and 0, the inner loop breaks, and the step below ends the
                                // foreach.
                                while (Utils.Rand.NextDouble() < randomCount / totalCount)
                                {
                                    ret.Add(target);
                                    randomCount--;
                                    totalCount--;
                                    if (totalCount == 0)
                                    {
                                        break;
                                    }

                                }
                                // After the while, the current entity is counted off once more, so
                                // a picked entity costs one extra from totalCount. This can take
                                // totalCount below zero, hence the <= 0 test instead of == 0.
                                totalCount--;
                                if (totalCount <= 0)
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    // Keeps entities whose Info.element equals Value exactly; there is no sort and
                    // no count limit.
                    case Com_TargetRange.TargetRangeType.element:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Info.element == filter.Value && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    // Collects every living, non-ignored entity, sorts only this filter's slice so
                    // the lowest speed from ECS.GetParamRate comes first, then keeps the first
                    // Value.
                    case Com_TargetRange.TargetRangeType.speed_smallest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        // The comparator subtracts the two rates directly, so smaller values sort
                        // first. List.Sort is not stable, so entities with equal speed come out in
                        // no fixed order.
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            return ECS.GetParamRate(a, BuffType.speed) - ECS.GetParamRate(b, BuffType.speed);
                        }));
                        // Removing from the end down to start + Value keeps the first Value of
                        // this filter's entries. For example, start 2 with five added (Count 7)
                        // and Value 2 removes indices 6, 5 and 4 and keeps 2 and 3. If fewer than
                        // Value were added nothing is removed, and Value 0 removes them all.
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    // Same pattern as speed_smallest, ordered by attack rate, so the Value
                    // lowest-attack entities remain.
                    case Com_TargetRange.TargetRangeType.attack_smallest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            return ECS.GetParamRate(a, BuffType.attack) - ECS.GetParamRate(b, BuffType.attack);
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.hp_smallest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            // Orders ascending by ECS.GetHp through CompareTo, so the lowest
                            // absolute HP comes first.
                            return ECS.GetHp(a).CompareTo(ECS.GetHp(b));
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    // Same as hp_smallest but ranked by ECS.GetHpRate instead of raw HP.
                    case Com_TargetRange.TargetRangeType.hp_smallest_rate:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            return ECS.GetHpRate(a).CompareTo(ECS.GetHpRate(b));
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    // Ranks by horizontal distance from src alone; unlike near_than, boundsWidth
                    // is not subtracted here.
                    case Com_TargetRange.TargetRangeType.nearest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            // A Comparison must return an int, so the float difference is mapped
                            // to -1, 0 or 1. Casting it instead would truncate a gap below 1 to 0
                            // and treat the two targets as equal.
                            float v = Distance(src, a, true) - Distance(src, b, true);
                            if (v == 0)
                            {
                                return 0;
                            }
                            return v > 0 ? 1 : -1;
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.farest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            float v = Distance(src, a, true) - Distance(src, b, true);
                            if (v == 0)
                            {
                                return 0;
                            }
                            // Same mapping with the signs swapped, so the largest horizontal
                            // distance from src sorts first.
                            return v < 0 ? 1 : -1;
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.speed_largest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            // Subtracting a from b reverses the order, so the highest speed comes
                            // first before the trim to Value.
                            return ECS.GetParamRate(b, BuffType.speed) - ECS.GetParamRate(a, BuffType.speed);
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.attack_largest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            // b minus a again, so the highest attack rate comes first.
                            return ECS.GetParamRate(b, BuffType.attack) - ECS.GetParamRate(a, BuffType.attack);
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.hp_largest:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            // Negating CompareTo puts the highest absolute HP first.
                            return -ECS.GetHp(a).CompareTo(ECS.GetHp(b));
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.hp_largest_rate:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            // Negated CompareTo on GetHpRate puts the highest HP rate first.
                            return -ECS.GetHpRate(a).CompareTo(ECS.GetHpRate(b));
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    // Threshold filters like this one keep every match with no sort and no count
                    // limit; here the speed rate must be strictly greater than Value.
                    case Com_TargetRange.TargetRangeType.speed_large:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            // data.Value is the same entity as target, so both names refer to one
                            // object.
                            if (ECS.GetParamRate(data.Value, BuffType.speed) > filter.Value && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.attack_large:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            // Strictly greater than Value, so an attack rate equal to Value is
                            // left out.
                            if (ECS.GetParamRate(data.Value, BuffType.attack) > filter.Value && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.hp_large:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            // The HP rate is compared with Value divided by 1000, so Value 500
                            // keeps entities whose GetHpRate is above 0.5. The test is strict, so
                            // a rate of exactly 0.5 is left out.
                            if (ECS.GetHpRate(data.Value) > filter.Value / 1000f && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.speed_small:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            // Strictly below Value; an equal speed rate is excluded.
                            if (ECS.GetParamRate(data.Value, BuffType.speed) < filter.Value && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.attack_small:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (ECS.GetParamRate(data.Value, BuffType.attack) < filter.Value && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.hp_small:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            // Uses the same /1000 scaling, strictly below: Value 300 keeps rates
                            // under 0.3.
                            if (ECS.GetHpRate(target) < filter.Value / 1000f && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.near_than:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            // Inclusive test on the horizontal gap minus the target's boundsWidth,
                            // the same measure IsInAttackRange uses.
                            if (Distance(src, target, true) - target.Unit.boundsWidth <= filter.Value && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.far_than:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            // Uses >=, so a target whose adjusted gap equals Value passes both
                            // near_than and far_than.
                            if (Distance(src, target, true) - target.Unit.boundsWidth >= filter.Value && target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.back:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        // Sorts this slice by Unit.attackRange from largest to smallest and then
                        // keeps Value entries.
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            return b.Unit.attackRange - a.Unit.attackRange;
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.front:
                        foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                        {
                            BattleEntity target = data.Value;
                            if (IgnoreTarget(target, buffType))
                            {
                                continue;
                            }
                            if (target.Status.action != Com_Status.Action.Death)
                            {
                                ret.Add(target);
                            }
                        }
                        ret.Sort(start, ret.Count - start, Comparer<BattleEntity>.Create((a, b) =>
                        {
                            // The reverse of back: the smallest attackRange comes first before the
                            // trim.
                            return a.Unit.attackRange - b.Unit.attackRange;
                        }));
                        for (int i = ret.Count - 1; i >= start + filter.Value; --i)
                        {
                            ret.RemoveAt(i);
                        }
                        break;
                    case Com_TargetRange.TargetRangeType.station:
                        {
                            //<=400
                            //>=650 
                            int nearAttackRangeMax = 400;
                            // Value selects one attackRange band. 1 takes 400 or less, 2 takes
                            // values strictly between 400 and 650, and 3 takes 650 or more, so the
                            // bands never overlap and the limits themselves fall in bands 1 and 3.
                            // Any other Value adds nothing.
                            int farAttackRangeMin = 650;
                            foreach (KeyValuePair<int, BattleEntity> data in TargetCollection)
                            {
                                BattleEntity target = data.Value;
                                if (IgnoreTarget(target, buffType))
                                {
                                    continue;
                                }
                                // Dead entities are dropped before the band checks, as in every
                                // other filter.
                                if (target.Status.action == Com_Status.Action.Death)
                                {
                                    continue;
                                }
                                if (filter.Value == 1)
                                {
                                    if (target.Unit.attackRange <= nearAttackRangeMax)
                                    {
                                        ret.Add(target);
                                    }
                                    continue;
                                }
                                if (filter.Value == 2)
                                {
                                    if (target.Unit.attackRange < farAttackRangeMin && target.Unit.attackRange > nearAttackRangeMax)
                                    {
                                        ret.Add(target);
                                    }
                                    continue;
                                }
                                if (filter.Value == 3)
                                {
                                    if (target.Unit.attackRange >= farAttackRangeMin)
                                    {
                                        ret.Add(target);
                                    }
                                    continue;
                                }
                            }
                            break;
                        }
                }
                // Runs after each filter aimed at the opposing side when src's taunt parameter is
                // above zero. ret.Count covers the whole list, so entries from earlier filters
                // also satisfy the non-empty test.
                if (!filter.IsActorTeam && ECS.GetParam(src, BuffType.taunt) > 0 && ret.Count > 0)
                {
                    // Results of near_than and far_than are left as they are, so these distance
                    // filters never pull in the taunter.
                    if (filter.Type == Com_TargetRange.TargetRangeType.near_than || filter.Type == Com_TargetRange.TargetRangeType.far_than)
                    {

                    }
                    else
                    {
                        // The taunt buff's recorded src becomes the forced target. If it is dead
                        // or already in ret, the list stays unchanged.
                        Com_BuffData data = ECS.Buff.GetBuff(src, BuffType.taunt);
                        BattleEntity m_src = data.src;
                        if (m_src.Status.action != Com_Status.Action.Death && !ret.Contains(m_src))
                        {
                            // Drops whatever is last in ret and appends the taunter, keeping the
                            // length the same. That last entry may come from an earlier filter if
                            // this one added nothing. For example, a nearest:1:1 result [A]
                            // becomes [T].
                            ret.RemoveAt(ret.Count - 1);
                            ret.Add(m_src);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only when buffType is not none and obj's ECS.GetParam for that type is
        /// above zero. Get skips such entities in every filter except self, and BuffType.none
        /// ignores nothing.
        /// </summary>
        private bool IgnoreTarget(BattleEntity obj, BuffType buffType)
        {
            if (buffType != BuffType.none && ECS.GetParam(obj, buffType) > 0)
            {
                return true;
            }
            return false;
        }
    }
}
