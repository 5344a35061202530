/*
 * Per-slot state for the dispatch list; CheckLevel keeps the lowest unlock level seen, with zero
 * meaning unset, and recomputes openState.
 */
using UnityEngine;

public class AutoQuestCellState
{
    public AutoQuestModel autoQuest;
    public int Level;
    public bool openState;
    public float timeStep;

    public void CheckLevel(int level)
    {
        if (level < Level || Level == 0)
        {
            Level = level;
            openState = PlayerModel.level >= Level;
        }
    }
}
