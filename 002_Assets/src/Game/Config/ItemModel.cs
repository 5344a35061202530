/*
 * Holds the player's count of one item, keyed by item_id from server JSON. It also offers a static
 * count lookup and a helper that opens the item info view.
 */
using LitJson;

/// <summary>
/// 玩家持有的道具：config_id 为 item_id，num 为持有数量
/// </summary>
public class ItemModel : UserModel<ItemModel, ItemConfig>
{
    public int num;

    public override void updateSimple(JsonData json)
    {
        config_id = json["item_id"].ToInt();
        base.updateSimple(json);
    }

    public override void updateExtra(JsonData json)
    {
        base.updateExtra(json);
        UpdateValue(ref num, json["num"]);
    }

    /// <summary>
    /// 持有数量，没有为0
    /// </summary>
    public static long GetCount(int item_id)
    {
        // The record is looked up by the item_id as text, and a missing record counts as 0.
        ItemModel model = Get(item_id.ToString());
        return model == null ? 0 : model.num;
    }

    /// <summary>
    /// 打开道具信息界面
    /// </summary>
    public void OpenInfoView()
    {
        ModelMgr.GetInstance().GetModel<ItemDataModel>().SelectItem = Config;
        CommonInfoViewHelper.OpenPropInfoView(this);
    }
}
