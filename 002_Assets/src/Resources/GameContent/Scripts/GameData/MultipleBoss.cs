/*
 * Settings of a boss tied to a map event: damage and time values, and rewards for success, damage
 * and failure. The Boss property resolves enemy_id through EnemyConfig.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MultipleBossConfig : ConfigModel<MultipleBossConfig>
{
    public int map_event_id;
    public int boss_damage;
    public int boss_time;
    public Reward SuccessReward;
    public Reward DamageReward;
    public Reward FailReward;
    public int enemy_id;
    public Condition ShowInPaging;

    public EnemyConfig Boss
    {
        get { return EnemyConfig.Get(enemy_id); }
    }
}
