/*
 * Table cell for one battle reward that plays a box-opening animation before it reveals the item.
 * SetCRUnit fills the icon and shows the box that matches the unit's rarity. OnPlayOpenBox delays
 * each cell's animation by 1.2 seconds per index, and PlayOpenSkip stops that and jumps straight
 * to the revealed state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleResultItemCell : TableViewCell
{
    public Animator Anim;
    public ResourceIcon Item;
    public GameObject EffectObject;
    public GameObject BoxObject;
    public List<GameObject> Box = new List<GameObject>();

    public static Vector2 CellSize = new Vector2(170, 170);

    public void SetCRUnit( CRUnit unit)
    {
        Item.OnCreate();
        Item.SetCRUnit(unit);

        Item.Index = Index;
        int rarity = unit.rarity;
        // Rarity is one-based: rarity 3 shows Box[2] and hides the others, and a rarity outside 1
        // to 4 shows no box.
        for (int i = 0; i < 4; i++)
        {
            if (i == rarity - 1)
                Box[i].SetActiveEx(true);
            else
                Box[i].SetActiveEx(false);
        }
    }

    public void OnPlayOpenBox(int i)
    {
        gameObject.SetActiveEx(true);
        // A cell whose item is already revealed is not animated again.
        if(Item.gameObject.activeSelf)
            return;
        StartCoroutine(PlayOpenBox(i));
    }

   IEnumerator PlayOpenBox(int i)
    {
        // The delay grows with the index: cell 2 starts after 2.4 seconds.
        yield return new WaitForSeconds(i * 1.2f);

        Anim.enabled = true;
        yield return new WaitForAnimator(Anim);

        PlayFinished();
    }

    public void PlayOpenSkip()
    {
        StopAllCoroutines();
        PlayFinished();
    }

    void PlayFinished()
    {
        Anim.enabled = false;
        EffectObject.SetActiveEx(false);
        BoxObject.SetActiveEx(false);
        Item.gameObject.SetActiveEx(true);
    }
    
}
