/*
 * Shows one mystery-shop item: reward icon, name, cost, remaining stock, and a sold-out mark when
 * none is left.
 */
using UnityEngine;

// 神秘商店的一件商品：奖励、价格、剩余数量
public class MysteryShopItem : TableViewCell
{
    public static Vector2 CellSize = new Vector2(220, 300);

    public ResourceIcon Icon;
    public UIText Name;
    public UIImage CostIcon;
    public UIText Cost;
    public UIText Rest;
    public GameObject SoldOut;

    public override void OnCreate()
    {
        base.OnCreate();
        // The reward icon gets its own OnCreate along with the cell's.
        Icon.OnCreate();
    }

    public void SetModel(ShopItemModel model)
    {
        Icon.SetCrUnit(model.reward.Unit);
        Name.text = model.config.goods_name;
        CostIcon.spriteInfo = model.cost.Unit.GetSmallIcon();
        Cost.text = model.cost.Unit.num.ToString();
        // Remaining equals stock minus bought: 5 - 5 = 0 shows the sold-out mark.
        int rest = model.num - model.buyNum;
        // The remaining count is passed as the argument of a translated text.
        Rest.text = TextConfig.Tr(11000002, rest.ToString());
        SoldOut.SetActiveEx(rest <= 0);
    }
}
