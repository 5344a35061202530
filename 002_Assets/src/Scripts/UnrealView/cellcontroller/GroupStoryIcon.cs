/*
 * Fills a three-slot story group cell and switches on the path connectors linking it to
 * neighbouring groups. Each path index comes from the two slot positions being joined.
 */
using System.Collections.Generic;
using UnityEngine;

using Dateable_ExtendMethod;

public class GroupStoryIcon : TableViewCell
{
    public SubStoryIcon[] StoryIconGroups;
    public GameObject[] Paths;

    public void SetGroupStorys(List<StoryModel> list, bool isEnd = false)
    {
        var count = list.Count;
        // An end group with other than three stories puts the first two in slots 0 and 2 and hides
        // the middle slot, so the list needs at least two items.
        if(isEnd && count != 3)
        {
            StoryIconGroups[0].SetModel(list[0]);
            StoryIconGroups[2].SetModel(list[1]);
            StoryIconGroups[1].gameObject.SetActiveEx(false);
        }
        else
        {
            for (var i = 0; i < count; ++i)
                StoryIconGroups[i].SetModel(list[i]);
        }
    }

    public void SetLatterPath(int firstIndex, int secondIndex)
    {
        // Index is firstIndex*2+secondIndex, so slots (1, 0) light path 2.
        Paths[firstIndex * 2 + secondIndex].SetActiveEx(true);
    }

    public void SetFormerPath(int firstIndex, int secondIndex, int count)
    {
        // Index is firstIndex+secondIndex*2, shifted by 2 when a group that does not hold three
        // links to a second slot. For example, (0, 1, 3) lights path 2 and (0, 1, 2) lights path
        // 4.
        if(count == 3 || secondIndex == 0)
        {
            Paths[firstIndex + secondIndex * 2].SetActiveEx(true);
        }
        else
        {
            Paths[firstIndex + secondIndex * 2 + 2].SetActiveEx(true);
        }
    }
}
