/*
 * One mystery store goods row: reward, stock, price with its currency as raw JSON, user level list
 * and a weight; the load hook adds nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class MysteryStoreConfig : ConfigModel<MysteryStoreConfig>
{
    public int goods_id;
    public string goods_name;
    public Reward Reward;
    public int stock;
    public int cost;
    public JsonData currency;
    public List<int> UserLv;
    public int goods_weight;
    public string goods_descriptiom;

    public override void OnCheckLoadEnded()
    {

    }
}
