/*
 * Product categories whose Description attributes hold their display names.
 */
using System.ComponentModel;

/// <summary>
/// 商品分类，数值为商品的cate_id
/// </summary>
public enum ShopType
{
    [Description("道具")]
    UseProps = 1,
    [Description("其他")]
    Other = 2,
}
