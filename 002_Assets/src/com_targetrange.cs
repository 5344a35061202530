using System;
using UnityEngine;

public class Com_Filter
{
    // 未指定なら自身が基準
    public BattleEntity Src;
    // 状態を参照
    public Com_TargetRange.TargetRangeType Type;
    // 味方なら true 敵なら false
    public bool IsActorTeam;
    // Life なら値を指定する
    public int Value;
}
