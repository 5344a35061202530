using UnityEngine;

public class Com_AddData
{
    /// <summary>
    /// 攻撃力（バフ時、攻撃力・回復力）
    /// </summary>
    public BattleParam values = new BattleParam();
}
