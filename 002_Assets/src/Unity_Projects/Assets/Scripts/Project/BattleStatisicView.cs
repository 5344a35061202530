/*
 * Fills the statistics dialog with one cell per user entity, cloning the first cell for each
 * additional user.
 */
using DG.Tweening;
using UnityEngine;

public class BattleStatisicView : ViewController
{
    public BattleStatisicCell[] Cells;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    // Use this for initialization
    void Start()
    {
        // Resetting the maxes before any SetModel stops values from an earlier dialog from
        // shrinking these bars. Starting at 1 keeps the divisor nonzero.
        BattleStatisicCell.maxs = new int[] {1, 1, 1};
        var count = BattleECS.ECS.EntityManager.users.Count;
        for (int i = 1; i < count; i++)
        {
            Cells[i] = Instantiate(Cells[0].gameObject, Cells[0].transform.parent).GetComponent<BattleStatisicCell>();
        }

        int index = 0;
        foreach (var kv in BattleECS.ECS.EntityManager.users)
        {
            Cells[index].SetModel(kv.Value);
            index++;
        }

        // Bars are sized in a separate pass after every cell has raised maxs.
        for (int i = 0; i < count; i++)
        {
            Cells[i].UpdateValues();
        }
    }
}
