/*
 * Activates at most one of the first four balls in E_balls by rarity and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class LotteryEffectBall : MonoBehaviour {


    public List<GameObject> E_balls = new List<GameObject>();
    public void SetRarity(int rarity)
    {
        // Rarity is 1-based: rarity 3 becomes index 2, and values outside 1 to 4 hide every ball.
        rarity -= 1;
        for(int i=0;i< 4;++i)
        {
            if(rarity == i)
            {
                E_balls[i].gameObject.SetActiveEx(true);
            }
            else
            {
                E_balls[i].gameObject.SetActiveEx(false);
            }
        }
    }
}
