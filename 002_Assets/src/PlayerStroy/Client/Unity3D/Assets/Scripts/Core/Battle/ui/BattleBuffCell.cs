/*
 * Table view cell that only holds UI references for showing a buff, including a no-buff
 * placeholder object.
 */
using static BattleECS;
using UnityEngine;

public class BattleBuffCell : TableViewCell
{
    public UIText Info;
    public GameObject Nobuff;
    public GameObject Root;
    public UIText Name;
    public UIText TimeText;
    float duration;
    // 持续回合数
    public UIText Count;
}
