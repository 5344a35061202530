/*
 * Toggles a target object's active state to match whether the player's encounter exists and is
 * open.
 */
using UnityEngine;

namespace SMonitor
{
    public class Encounter : ISys
    {
        public void RefreshEnabled(GameObject target)
        {
            target.SetActiveEx(PlayerModel.encounter != null && PlayerModel.encounter.IsOpen);
        }

        public void RefreshCDTime(GameObject target)
        {
        }
    }
}
