/*
 * Parses a drop record from JSON into exp, gold and spirit amounts and two maps of stacked
 * entries, one for materials and one for weapons. The constructor walks both arrays under "items",
 * and each entry goes through a helper that merges repeats by id into a single ItemStruct with a
 * running count.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class DropConfig
{
    public Int32 id;

    public Int32 exp;

    public Int32 gold;

    public Int32 spirit;

    public Dictionary<Int32, ItemStruct> items = new Dictionary<Int32, ItemStruct>();

    public Dictionary<Int32, ItemStruct> weapons = new Dictionary<Int32, ItemStruct>();

    public DropConfig(JsonData jd)
    {
        id = jd["id"].ToInt();
        exp = jd["exp"].ToInt();
        this.gold = jd["gold"].ToInt();
        spirit = jd["spirit"].ToInt();
        // Both "materials" and "weapons" arrays are read unconditionally.
        IList<JsonData> itemlist = jd["items"]["materials"].ToArray();
        for (Int32 i = 0, iMax = itemlist.Count; i < iMax; i++)
        {
            this.AddItem(itemlist[i]);
        }
        IList<JsonData> weaponlist = jd["items"]["weapons"].ToArray();
        for (Int32 i = 0, iMax = weaponlist.Count; i < iMax; i++)
        {
            this.AddWeapon(weaponlist[i]);
        }
    }

    void AddItem(JsonData jd)
    {
        Int32 id = jd["id"].ToInt();
        // Three entries with id 5 become one stack with count 3. The rarity is taken from the
        // first of them.
        if (this.items.ContainsKey(id))
        {
            this.items[id].count++;
        }
        else
        {
            ItemStruct tmp = new ItemStruct();
            tmp.id = id;
            tmp.rare = jd["rare"].ToInt();
            tmp.count = 1;
            this.items.Add(id, tmp);
        }
    }

    void AddWeapon(JsonData jd)
    {
        Int32 id = jd["id"].ToInt();
        if (this.weapons.ContainsKey(id))
        {
            this.weapons[id].count++;
        }
        else
        {
            ItemStruct tmp = new ItemStruct();
            tmp.id = id;
            tmp.rare = jd["rare"].ToInt();
            tmp.count = 1;
            this.weapons.Add(id, tmp);
        }
    }
}
/// <summary>
/// A class rather than a struct, so count++ through the dictionary indexer changes the stored
/// object.
/// </summary>
public class ItemStruct
{
    public Int32 id;
    public Int32 count;
    public Int32 rare;
}
