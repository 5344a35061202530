/*
 * Row of up to three story slots, with connector paths chosen by slot indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleStoryGroupItem : TableViewCell {
    public SubRoleStoryBookItem[] SubRoleStoryBookItems;
    public GameObject[] Paths;
    public void SetGroupStorys(List<StoryModel> list, bool isEnd = false) {
        int count = list.Count;
        // Any row except an end row fills the slots left to right, and so does an end row of
        // exactly three. Any other end row puts its first two stories in slots 0 and 2 and hides
        // slot 1.
        if (!isEnd || count == 3) {
            for (int i = 0; i < count; ++i) {
                SubRoleStoryBookItems[i].SetModel(list[i]);
                }
        } else {
            SubRoleStoryBookItems[0].SetModel(list[0]);
              SubRoleStoryBookItems[2].SetModel(list[1]);
            SubRoleStoryBookItems[1].gameObject.SetActiveEx(false);
        }
    }
    public void SetLatterPath(int firstIndex, int secondIndex) {
        // The path index is firstIndex*2+secondIndex, so 1 and 1 give 3.
        Paths[(firstIndex * 2) + (secondIndex)].SetActiveEx(true);
    }
    public void SetFormerPath(int firstIndex, int secondIndex,int count ) {
        // Shifted by 2 when the row has fewer than three stories and secondIndex is not 0; for
        // example, 1, 1 and a count of 2 give 5.
        if (count == 3 || secondIndex == 0) {
            Paths[firstIndex + (secondIndex * 2) ].SetActiveEx(true);
        } else {
            Paths[firstIndex + (secondIndex * 2) + 2].SetActiveEx(true);
        }
    }
}
