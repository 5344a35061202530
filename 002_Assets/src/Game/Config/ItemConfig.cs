/*
 * Describes one item row and supplies its UI pieces: opening an info view, large and small icons,
 * element and rarity badges and frame backgrounds. Icons are resolved through the ResourcesConfig
 * row named by resource_id. item_0, or item_0_s for small icons, is the fallback whether the
 * resource row or the sprite is missing. OpenInfoView stores the item as the selected one on
 * ItemDataModel before opening any view.
 */
using UnityEngine;

public class ItemConfig : ConfigModel<ItemConfig>
{
    public int item_id;
    public string item_name;                // 道具名称
    public int element;                     // 元素类型
    public string description;              // 描述
    public int rarity;                      // 星度
    public int item_type;                   // 物品类型
    public int item_type_son;               // 物品类型子类
    public int hold_limit;                  // 持有上限（0无限制）
    public int active_item;                 // 介绍页能否点击
    public int use;                         // 是否可使用
    public CommonAttribute ExtendProp;
    public CommonAttribute Attribute;
    public SourceList Source;
    public Reward Reward;
    public int resource_id;                 // 图片资源
    public int business_price;              // 不同类型的道具都是该这个价格
    public int tag_in_book;

    /// <summary>
    /// 跳转道具来源
    /// </summary>
    public void OpenInfoView()
    {
        // Set before either view opens. A non-empty Source opens the source view; otherwise the
        // plain info view opens.
        ModelMgr.GetInstance().GetModel<ItemDataModel>().SelectItem = this;
        if (Source.Count > 0)
        {
            CommonInfoViewHelper.OpenPropSourceView(this);
        }
        else
        {
            CommonInfoViewHelper.OpenPropInfoView(this);
        }
    }

    /// <summary>
    /// 获取大icon
    /// </summary>
    public SpriteInfo GetIcon()
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        // A missing resource row returns the item_0 image right away, the same fallback used when
        // the sprite itself is missing.
        if (resConfig == null)
        {
            return Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_0");
        }
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + resConfig.icon);
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_0");
        }
        return icon;
    }

    /// <summary>
    /// 获取小icon
    /// </summary>
    public SpriteInfo GetSmallIcon()
    {
        ResourcesConfig resConfig = ResourcesConfig.Get(resource_id);
        if (resConfig == null)
        {
            return Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_0");
        }
        // Small icons use the big icon's name plus _s, and the fallback name follows the same
        // rule.
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + resConfig.icon + "_s");
        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_0_s");
        }
        return icon;
    }

    /// <summary>
    /// 图标右下角的元素
    /// </summary>
    public SpriteInfo GetElementIcon()
    {
        return GameImageTool.GetElementIcon(element);
    }

    /// <summary>
    /// 获取星级图片
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetRarityIcon()
    {
        return GameImageTool.GetRarityIcon(rarity);
    }

    /// <summary>
    /// 获取背景框
    /// </summary>
    public SpriteInfo GetFrameBG()
    {
        // Only CHIP items get a rarity-based frame; every other type gets the same default frame
        // that GetDefaultFrameBG returns.
        if (item_type == (int)ITEM_TYPE.CHIP)
        {
            return GameImageTool.GetChipFramBG(rarity);
        }
        else
        {
            return GameImageTool.GetDefaultItemFrameBG();
        }
    }

    /// <summary>
    /// 同类物品默认的背景
    /// </summary>
    public SpriteInfo GetDefaultFrameBG()
    {
        return GameImageTool.GetDefaultItemFrameBG();
    }
}
