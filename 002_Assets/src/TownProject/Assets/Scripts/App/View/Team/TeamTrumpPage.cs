/*
 * Gives each card slot its index and model; slots past the end of the list get null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 编队界面的卡牌页（第一个为主卡牌）
/// </summary>
public class TeamTrumpPage : MonoBehaviour
{
    public TeamTrumpIcon[] Trumps;

    public void SetModels(List<TrumpModel> models, TeamShowState teamShowState)
    {
        for (int i = 0; i < Trumps.Length; i++)
        {
            Trumps[i].Index = i;
            // Slots without a model get null and show the tip.
            Trumps[i].SetTeamTrump(i < models.Count ? models[i] : null, teamShowState);
        }
    }
}
