/*
 * Stores combination formulas grouped by recipe number and works out how many different products a
 * recipe can yield. On load each row joins its recipe's list. A type 0 row becomes the recipe's
 * default, and a type 2 row records its reward id as the recipe's public reward. Any other type
 * adds its reward id to the recipe's product set. Reset clears all four maps before a reload.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;



public class RecipeConfig : ConfigModel<RecipeConfig>
{
    public int id;                      //公式id
    public int item_recipe;             //配方号
    public int type;                    //组合item类型
    public int item_id1;                //节点1
    public int item_id2;                //节点2
    public int item_id3;                //节点3 
    public Reward Reward;				//奖励（配置中不限制奖励个数）
    public bool isCooked;                  //是否是处理物

    //计算有几种奖励和，判定这个奖励对应的公式号是否有配置
    private static Dictionary<int, int> PublicReward = new Dictionary<int, int>();
    //配方－产品，统计公式对应的产品个数
    private static Dictionary<int, HashSet<int>> RecipeRewards = new Dictionary<int, HashSet<int>>();
    //配方公式集合
    private static Dictionary<int, List<RecipeConfig>> Recipes = new Dictionary<int, List<RecipeConfig>>();
    //配方默认的公式集合
    private static Dictionary<int, RecipeConfig> DefaulfRecipes = new Dictionary<int, RecipeConfig>();

    public static void Reset()
    {
        PublicReward.Clear();
        RecipeRewards.Clear();
        Recipes.Clear();
        DefaulfRecipes.Clear();
    }

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();

        //解析recipes
        if (!Recipes.ContainsKey(item_recipe))
        {
            Recipes.Add(item_recipe, new List<RecipeConfig>());
        }
        Recipes[item_recipe].Add(this);

        //解析默认公式
        if (type == 0)
        {
            DefaulfRecipes[item_recipe] = this;
        }

        //注册公共奖励
        if (type == 2)
        {
            // One public reward per recipe; a later type 2 row replaces an earlier one.
            PublicReward[item_recipe] = Reward.Unit.id;
        }
        else
        {
            //注册个配方－产品对应关系
            if (!RecipeRewards.ContainsKey(item_recipe))
            {
                RecipeRewards.Add(item_recipe, new HashSet<int>());
            }

            var rewardList = RecipeRewards[item_recipe];
            if (!rewardList.Contains(Reward.Unit.id))
            {
                rewardList.Add(Reward.Unit.id);
            }
        }
    }

    public static List<RecipeConfig> GetRecipes(int itemRecipe)
    {
        if (Recipes.ContainsKey(itemRecipe))
        {
            return Recipes[itemRecipe];
        }
        return null;
    }

    public static RecipeConfig GetDefaulRecipe(int itemRecipe)
    {
        if (DefaulfRecipes.ContainsKey(itemRecipe))
        {
            return DefaulfRecipes[itemRecipe];
        }
        return null;
    }
    //使用配方，统计最大的产量
    public static int GetRewardCount(int itemRecipe)
    {
        if (RecipeRewards.ContainsKey(itemRecipe))
        {
            // This local shadows the static map of the same name but refers to the same list.
            var Recipes = RecipeConfig.Recipes[itemRecipe];
            HashSet<int> nameList = new HashSet<int>();
            HashSet<int> nameList2 = new HashSet<int>();
            foreach (var recipe in Recipes)
            {
                if (recipe.type != 2)
                {
                    if (!nameList.Contains(recipe.item_id2))
                    {
                        nameList.Add(recipe.item_id2);
                    }

                    if (!nameList2.Contains(recipe.item_id3))
                    {
                        nameList2.Add(recipe.item_id3);
                    }
                }
            }

            // Possible combinations are the distinct item_id2 values times the distinct item_id3
            // values among non-public rows.
            var maxCount = nameList.Count * nameList2.Count;

            var rewardSet = RecipeRewards[itemRecipe];
            // When the combinations are at least the row count, the public reward can also come
            // out. For example, item_id2 {1, 2} and item_id3 {3, 4} give 4, and with 3 rows 4 > 2,
            // so the public reward adds one unless it is already in the product set. The lookup
            // expects a type 2 row for this recipe.
            if (maxCount > Recipes.Count - 1)
            {
                var rewardId = PublicReward[itemRecipe];
                if (rewardSet.Contains(rewardId))
                {
                    return rewardSet.Count;
                }
                else
                {
                    return rewardSet.Count + 1;
                }
            }
            else
            {
                return rewardSet.Count;
            }
        }
        return 0;
    }
}
