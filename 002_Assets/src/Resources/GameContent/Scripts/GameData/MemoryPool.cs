/*
 * One weighted entry of a memory pool: its pool id, rarity, weight and reward.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MemoryPoolConfig : ConfigModel<MemoryPoolConfig>
{
    public int id;
    public int pool_id;
    public int rarity;
    public int weight;
    public Reward Reward;
}
