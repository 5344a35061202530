/*
 * Initialises the QuestView on this object with the last explore map on enter.
 */
using UnityEngine;

public class QuestViewExplore : QuestViewHelper
{
    public static int last_map_id = 4001;

    public void OnEnter()
    {
        GetComponent<QuestView>().InitWithMapId(last_map_id);
    }

    public void OnExit()
    {

    }
}
