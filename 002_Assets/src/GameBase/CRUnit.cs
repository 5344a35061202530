/// <summary>
/// 消耗或奖励的一项：类型、ID、数量
/// </summary>
public class CRUnit
{
    /// <summary>
    /// Kinds of cost or reward entry; role, trump, memory and skin read their own config tables by
    /// id, while the other kinds go through the item table.
    /// </summary>
    public enum Type
    {
        none,
        gold,
        faith,
        faith_free,
        soul,
        ap,
        exp,
        role_exp,
        friendly,
        rolecoin,
        item,
        item_cr,
        role,
        trump,
        skin,
        memory,
    }

    public Type type;
    public int id;
    public int num;
    public int autoquest;       //自动探索获得该奖励需要的探索力

    /// <summary>
    /// Copies all four value fields into a new instance, so editing the copy leaves the source
    /// unchanged.
    /// </summary>
    public static CRUnit CopyUnit(CRUnit unit)
    {
        return new CRUnit { type = unit.type, id = unit.id, num = unit.num, autoquest = unit.autoquest };
    }

    /// <summary>
    /// Currency helpers leave id at 0; GetItemId maps the type to its item entry instead.
    /// </summary>
    public static CRUnit Gold(int num)
    {
        return new CRUnit { type = Type.gold, num = num };
    }

    public static CRUnit Soul(int num)
    {
        return new CRUnit { type = Type.soul, num = num };
    }

    /// <summary>
    /// 对应的道具ID：货币也以道具表中的一项显示
    /// </summary>
    public int GetItemId()
    {
        // Currencies use fixed item-table IDs, and both faith kinds share one entry. Example: a
        // gold unit with id 0 yields 9. Every other type, item included, returns its own id.
        switch (type)
        {
            case Type.rolecoin: return 6;
            case Type.faith:
            case Type.faith_free: return 8;
            case Type.gold: return 9;
            case Type.soul: return 10;
            case Type.friendly: return 11;
            case Type.exp: return 12;
            default: return id;
        }
    }

    public ItemConfig GetItemConfig()
    {
        return ConfigModel<ItemConfig>.Get(GetItemId());
    }

    /// <summary>
    /// Role, trump and memory read rarity from their own tables, skin is fixed at 1, and every
    /// other kind uses the item entry from GetItemId.
    /// </summary>
    public int rarity
    {
        get
        {
            switch (type)
            {
                case Type.role: return ConfigModel<RoleConfig>.Get(id).rarity;
                case Type.trump: return ConfigModel<TrumpConfig>.Get(id).rarity;
                case Type.memory: return ConfigModel<MemoryConfig>.Get(id).rarity;
                case Type.skin: return 1;
                default: return GetItemConfig().rarity;
            }
        }
    }

    /// <summary>
    /// Uses the same dispatch as rarity; roles and skins pass 0 to their icon getters.
    /// </summary>
    public SpriteInfo GetIcon()
    {
        switch (type)
        {
            case Type.role: return ConfigModel<RoleConfig>.Get(id).GetDefaultIcon(0);
            case Type.trump: return ConfigModel<TrumpConfig>.Get(id).GetIcon();
            case Type.memory: return ConfigModel<MemoryConfig>.Get(id).GetIcon();
            case Type.skin: return ConfigModel<SkinConfig>.Get(id).GetIcon(0);
            default: return GetItemConfig().GetIcon();
        }
    }

    /// <summary>
    /// The four non-item kinds fall back to their full icon.
    /// </summary>
    public SpriteInfo GetSmallIcon()
    {
        switch (type)
        {
            case Type.role:
            case Type.trump:
            case Type.memory:
            case Type.skin:
                return GetIcon();
            default:
                return GetItemConfig().GetSmallIcon();
        }
    }

    public SpriteInfo GetFrameBG()
    {
        switch (type)
        {
            case Type.role: return ConfigModel<RoleConfig>.Get(id).GetFrameBG();
            case Type.trump: return ConfigModel<TrumpConfig>.Get(id).GetFrameBG();
            case Type.memory: return ConfigModel<MemoryConfig>.Get(id).GetMemoryFrame();
            // Skin frames are chosen by rarity, which is always 1 for skins.
            case Type.skin: return GameImageTool.GetFrameBG(rarity);
            default: return GetItemConfig().GetFrameBG();
        }
    }

    public SpriteInfo GetRarityIcon()
    {
        return GameImageTool.GetRarityIcon(rarity);
    }

    public SpriteInfo GetElementIcon()
    {
        switch (type)
        {
            case Type.role: return ConfigModel<RoleConfig>.Get(id).GetElementIcon();
            case Type.trump: return ConfigModel<TrumpConfig>.Get(id).GetElementIcon();
            case Type.memory: return GameImageTool.GetElementIcon(ConfigModel<MemoryConfig>.Get(id).element);
            // Skins take the element icon of the role named by the skin's role_id; GetDescribe
            // resolves skin text the same way.
            case Type.skin: return ConfigModel<RoleConfig>.Get(ConfigModel<SkinConfig>.Get(id).role_id).GetElementIcon();
            default: return GetItemConfig().GetElementIcon();
        }
    }

    public string GetName()
    {
        switch (type)
        {
            case Type.role: return ConfigModel<RoleConfig>.Get(id).role_name;
            case Type.trump: return ConfigModel<TrumpConfig>.Get(id).trump_name;
            case Type.memory: return ConfigModel<MemoryConfig>.Get(id).name;
            case Type.skin: return ConfigModel<SkinConfig>.Get(id).name;
            default: return GetItemConfig().item_name;
        }
    }

    public string GetDescribe()
    {
        switch (type)
        {
            case Type.role: return ConfigModel<RoleConfig>.Get(id).description;
            case Type.trump: return ConfigModel<TrumpConfig>.Get(id).description;
            case Type.memory: return ConfigModel<MemoryConfig>.Get(id).description;
            case Type.skin: return ConfigModel<RoleConfig>.Get(ConfigModel<SkinConfig>.Get(id).role_id).description;
            default: return GetItemConfig().description;
        }
    }

    /// <summary>
    /// 玩家当前持有的数量
    /// </summary>
    public long GetMax()
    {
        // Items and item_cr count by id in ItemModel; rolecoin, friendly and exp read PlayerModel
        // fields; every other type asks PlayerModel by type.
        switch (type)
        {
            case Type.item:
            case Type.item_cr:
                return ItemModel.GetCount(id);
            case Type.rolecoin:
                return PlayerModel.roleCoin;
            case Type.friendly:
                return PlayerModel.friendly;
            case Type.exp:
                return PlayerModel.exp;
            default:
                return PlayerModel.GetCount(type);
        }
    }

    public bool HaveEnough(int times = 1)
    {
        // Casting num to long before multiplying keeps large batches from overflowing int.
        // Example: num 50 and times 3 need at least 150 held.
        return GetMax() >= (long)num * times;
    }

    /// <summary>
    /// 不够时能否购买：付费货币可以充值
    /// </summary>
    public bool CanBuy()
    {
        // Only the two faith currencies return true.
        return type == Type.faith || type == Type.faith_free;
    }
}
