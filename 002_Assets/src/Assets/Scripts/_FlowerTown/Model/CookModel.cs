/*
 * Keeps a static, in-memory record of which ingredient combinations have been cooked for each
 * recipe, and which reward unit ids each item recipe has produced. InitJson fills both records
 * from the server's "record" array. CookingItem sends a cook request and adds the same two records
 * in its callback. IsCooked and GetRewardRecordCount only read these dictionaries. AddRewardRecord
 * also sets isCooked on the shared RecipeConfig instance.
 */
using System.Collections.Generic;
using LitJson;
using System.Collections;
using System.Linq;
using UnityEngine;

public class CookModel
{
    // 食谱记录
    static Dictionary<int, HashSet<Vector3Int>> RecipesRecords = new Dictionary<int, HashSet<Vector3Int>>();

    // 奖励记录
    static Dictionary<int, HashSet<int>> RewardRecords = new Dictionary<int, HashSet<int>>();

    /// <summary>
    /// Set only after a non-null "record" array has been processed; an early return leaves it
    /// unchanged.
    /// </summary>
    public static bool IsInit { get; private set; }

    public static void InitJson(JsonData data)
    {
        RecipesRecords.Clear();
        JsonData recordJson = data["record"];
        if (recordJson == null)
        {
            return;
        }
        IList<JsonData> records = recordJson.ToArray();
        foreach (JsonData record in records)
        {
            var str = record.ToString();
            // Each entry reads "recipeId:id_id_id". For example, "12:101_102" gives recipe 12 with
            // items [101, 102].
            var arr = str.Split(':');
            int recipe_id = arr[0].ToInt();
            AddRewardRecord(recipe_id);
            string[] items = arr[1].Split('_');
            List<int> item_ids = new List<int>(items.Length);
            foreach (var item in items)
            {
                item_ids.Add(item.ToInt());
            }
            AddRecipeRecord(recipe_id, item_ids);
        }
        IsInit = true;
    }

    static void AddRewardRecord(int recipe_id)
    {
        var recipe = ConfigModel<RecipeConfig>.Get(recipe_id);
        // Sets the flag on the config object returned by ConfigModel, so other code reading that
        // recipe config sees it as cooked.
        recipe.isCooked = true;
        if (!RewardRecords.ContainsKey(recipe.item_recipe))
        {
            RewardRecords.Add(recipe.item_recipe, new HashSet<int>());
        }
        var targetHashSet = RewardRecords[recipe.item_recipe];
        if (!targetHashSet.Contains(recipe.Reward.Unit.id))
        {
            targetHashSet.Add(recipe.Reward.Unit.id);
        }
    }

    /// <summary>
    /// Always counts the default recipe's reward, even when it is not recorded. Set {5, 7} with
    /// default reward 9 gives 3, with default reward 5 it gives 2, and an item recipe with no entry
    /// gives 1.
    /// </summary>
    public static int GetRewardRecordCount(int itemRecipe)
    {
        if (RewardRecords.ContainsKey(itemRecipe))
        {
            var targetHashSet = RewardRecords[itemRecipe];
            var defaultRecipe = RecipeConfig.GetDefaulRecipe(itemRecipe);
            if (targetHashSet.Contains(defaultRecipe.Reward.Unit.id))
            {
                return targetHashSet.Count;
            }
            else
            {
                return targetHashSet.Count + 1;
            }
        }
        return 1;
    }

    public static bool IsCooked(int recipeId, List<int> item_ids)
    {
        if(RecipesRecords.ContainsKey(recipeId))
        {
            Vector3Int v = new Vector3Int();
            for (int i = 0; i < item_ids.Count; i++)
            {
                // Order matters: [101, 102] and [102, 101] become different vectors, so the ids
                // must be given in the order they were stored.
                v[i] = item_ids[i];
            }
            var targetHashSet = RecipesRecords[recipeId];
            if (targetHashSet.Contains(v))
            {
                return true;
            }
        }
        return false;
    }

    static void AddRecipeRecord(int recipe_id, List<int> item_ids)
    {               
        if (!RecipesRecords.ContainsKey(recipe_id))
        {
            RecipesRecords.Add(recipe_id, new HashSet<Vector3Int>());
        }
        Vector3Int v = new Vector3Int();
        for (int i = 0; i < item_ids.Count;i++)
        {
            v[i] = item_ids[i];
        }
        var targetHashSet = RecipesRecords[recipe_id];
        if (!targetHashSet.Contains(v))
        {
            targetHashSet.Add(v);
        }        
    }

    public static void CookingItem(int recipe_id,int itemRecipe, List<int> item_ids,int count = 1)
    {
        // Joins ids with "_" in the same form InitJson parses. item_ids must hold at least one id.
        string item_ids_str = item_ids[0].ToString();
        for (int i = 1,len = item_ids.Count;i<len;i++)
        {
            item_ids_str += "_" + item_ids[i].ToString();
        }

        // Both records are added only when the request runs this callback, not when the request is
        // sent.
        CookingRequest.CookingItem(itemRecipe, item_ids_str, count, () => {
            AddRewardRecord(recipe_id);
            AddRecipeRecord(recipe_id, item_ids);
        });      
    }
}
