/// <summary>
/// 商店，数值为商品的parent_cate_id
/// </summary>
public enum ShopTag
{
    gold = 1,       //金币商店
    faith = 2,      //信仰商店
    friend = 3,     //友情商店
    rolecoin = 4,   //角色币商店
    activities = 5, //活动商店，实际分类由活动的act_store_id决定
}
