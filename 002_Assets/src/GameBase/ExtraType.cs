/*
 * Extension methods that fill int and float lists, flat or nested one level, from LitJson arrays.
 * Others read numbers from tables indexed by a rarity that starts at 1 and, for nested tables, a
 * star index that starts at 0.
 */
using System.Collections.Generic;
using LitJson;

public static class ExtraType
{
    public static void LoadFromJson(this List<int> list, JsonData json)
    {
        // Appends to whatever the list already holds; it does not clear the list first.
        foreach (JsonData jd in json.ToArray())
        {
            list.Add(jd.ToInt());
        }
    }

    public static void LoadFromJson(this List<float> list, JsonData json)
    {
        foreach (JsonData jd in json.ToArray())
        {
            list.Add(jd.ToFloat());
        }
    }

    public static void LoadFromJson(this List<List<int>> list, JsonData json)
    {
        // Each inner JSON array becomes its own list, so [[1,2],[3]] adds two lists holding two
        // values and one value.
        foreach (JsonData ja in json.ToArray())
        {
            var v = new List<int>();
            foreach (JsonData jd in ja.ToArray())
            {
                v.Add(jd.ToInt());
            }
            list.Add(v);
        }
    }

    public static void LoadFromJson(this List<List<float>> list, JsonData json)
    {
        foreach (JsonData ja in json.ToArray())
        {
            var v = new List<float>();
            foreach (JsonData jd in ja.ToArray())
            {
                v.Add(jd.ToFloat());
            }
            list.Add(v);
        }
    }

    public static int GetRarity(this List<int> list, int rarity)
    {
        // Rarity starts at 1: rarity 1 reads index 0, and rarity 0 throws
        // ArgumentOutOfRangeException.
        return list[rarity - 1];
    }

    public static int GetStarRarity(this List<List<int>> list, int star, int rarity)
    {
        // The star index is used as given, while rarity is shifted down by one; star 2 with rarity
        // 3 reads [2][2].
        return list[star][rarity - 1];
    }

    public static float GetStarRarity(this List<List<double>> list, int star, int rarity)
    {
        // The double value is narrowed to float, which can lose precision.
        return (float)list[star][rarity - 1];
    }

    public static float GetValue(this List<List<double>> list, int index1, int index2)
    {
        return (float)list[index1][index2];
    }


}
