/*
 * Cooking calls to the server. GetRecord loads CookModel from the record reply. CookingItem sends
 * the recipe, item ids and count, then loads rewards and updates item counts from user_item keyed
 * by item_id. Each call runs the optional callback after the models are updated.
 */
using LitJson;

public class CookingRequest : Request
{
    // 烹饪记录，返回后界面收到 __Cook_CookRecord
    public static void GetRecord(Callback cb = null)
    {
        PostData data = new PostData();
        Post("Cook/CookRecord", data, (ret) =>
        {
            CookModel.InitJson(ret);
            if (cb != null) cb();
        });
    }

    // 烹饪，返回后界面收到 __Cook_Cooking；user_item 为变化后的材料与成品数量
    public static void CookingItem(int recipe_id, string item_ids, int count, Callback cb = null)
    {
        PostData data = new PostData();
        data.Add("recipe_id", recipe_id);
        data.Add("item_ids", item_ids);
        data.Add("count", count);
        Post("Cook/Cooking", data, (ret) =>
        {
            RewardModel.LoadResponseData(ret);
            UserModel<ItemModel, ItemConfig>.UpdateFromJsonList(ret["user_item"], "item_id");
            if (cb != null) cb();
        });
    }
}
