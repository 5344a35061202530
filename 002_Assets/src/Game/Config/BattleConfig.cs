/*
 * Each loaded battle row adds itself to a static list for its battle_id, and that list is kept
 * sorted by wave_id. A wave number is therefore a 0-based position in that order, not a wave_id
 * value. Reset empties the lists and must run before a reload; otherwise rows are appended a
 * second time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗波次配置：同一 battle_id 的各行按 wave_id 排列为第 0、1、2…波
/// </summary>
public class BattleConfig : ConfigModel<BattleConfig>
{
    public int wave_id;             //波次ID
    public int battle_id;           //战斗ID
    public List<int> enemy_ids;     //本波敌人（enemy 表）
    public string bg;               //战斗背景
    public string bgm;              //背景音乐
    public int warning;             //Boss 来袭提示
    public int exit_text;           //放弃战斗时的提示文本

    private static Dictionary<int, List<BattleConfig>> _battles = new Dictionary<int, List<BattleConfig>>();

    public static void Reset()
    {
        _battles.Clear();
    }

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        List<BattleConfig> waves;
        if (!_battles.TryGetValue(battle_id, out waves))
        {
            waves = new List<BattleConfig>();
            _battles.Add(battle_id, waves);
        }
        waves.Add(this);
        // Sorting after every insert keeps the list ordered whatever order the rows load in.
        // Example: wave_ids loaded as 30, 10, 20 end up as 10, 20, 30, which are waves 0, 1, 2.
        waves.Sort((a, b) => a.wave_id.CompareTo(b.wave_id));
    }

    public static BattleConfig GetBattleConfig(int battleId, int wave)
    {
        List<BattleConfig> waves;
        // An unknown battle, or a wave below 0 or at or past the count, logs an error and returns
        // null.
        if (!_battles.TryGetValue(battleId, out waves) || wave < 0 || wave >= waves.Count)
        {
            Utils.LogError("没有找到战斗配置：" + battleId + "/" + wave);
            return null;
        }
        return waves[wave];
    }

    public static int GetWaveCount(int battleId)
    {
        List<BattleConfig> waves;
        return _battles.TryGetValue(battleId, out waves) ? waves.Count : 0;
    }

    /// <summary>
    /// 该战斗各波的敌人
    /// </summary>
    public static List<EnemyConfig> GetEnemeyWithBattleId(int battleId)
    {
        List<EnemyConfig> enemys = new List<EnemyConfig>();
        List<BattleConfig> waves;
        if (_battles.TryGetValue(battleId, out waves))
        {
            foreach (var wave in waves)
            {
                foreach (var id in wave.enemy_ids)
                {
                    // Enemies come in wave order, and an id listed more than once is added once
                    // per listing.
                    enemys.Add(EnemyConfig.Get(id));
                }
            }
        }
        return enemys;
    }

    /// <summary>
    /// 战斗背景
    /// </summary>
    public void SetIcon(Transform parent)
    {
        Loader.GetViewPrefab(PathInfo.ImageBattleBgPath + bg, parent);
    }
}
