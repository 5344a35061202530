/*
 * Base for the quest map mode components; a last_map_id of -1 means no map recorded.
 */
using UnityEngine;

public class QuestViewHelper : MonoBehaviour
{
   public static int last_map_id = -1;

   /// <summary>
   /// Looks up the event's map and stores its id as the last main or explore map; other map types
   /// change nothing.
   /// </summary>
   public static void UpdateLastMapId(int event_id)
    {
        MapEventConfig eventConfig = ConfigModel<MapEventConfig>.Get(event_id);
        MapConfig config = ConfigModel<MapConfig>.Get(eventConfig.map_id);
        if (config.map_type == (int)MapType.Main)
        {
            QuestViewMain.last_map_id = eventConfig.map_id;
        }
        else if (config.map_type == (int)MapType.Explore)
        {
            QuestViewExplore.last_map_id = eventConfig.map_id;
        }
    }
}
