/*
 * Helpers for main-line stories, backed by two separate stores: the open count reads StoryModel's
 * main-story dictionary, while index lookup reads this class's own list.
 */
using LitJson;
using System.Collections.Generic;
public class MainStoryHelper
{
    public static List<StoryModel> MainStorys = new List<StoryModel>();

    /// <summary>
    /// Counts every entry whose state is anything other than Locked; an empty dictionary gives
    /// zero.
    /// </summary>
    public static int GetOpenCount()
    {
        int count = 0;
        foreach (KeyValuePair<int, StoryModel> kv in StoryModel.MainStorys)
        {
            if(kv.Value.State != StoryState.Locked)
                count++;
        }

        return count;
    }

    public static void UpdateFromJson(JsonData json)
    {
    }

    /// <summary>
    /// An index outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public static StoryModel GetByIndex(int index)
    {
        return MainStorys[index];
    }
    
}
