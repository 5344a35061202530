/*
 * Battle outcome; actions halt from WaitWin onward, so enum order matters.
 */
using UnityEngine;

public class Com_Winner
{
    public enum Status
    {
        Battling,
        WaitWin,
        WaitLose,
        Win,
        Lose
    }
    public Com_Winner.Status status;
    public float waitTime;
}
