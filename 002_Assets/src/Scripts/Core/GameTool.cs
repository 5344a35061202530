/*
 * Builds sprite resource paths from PathInfo folders plus fixed names or numeric suffixes, and
 * returns the SpriteInfo that Loader resolves. Most methods are single lookups. Some clamp an
 * amount or retry with a default sprite when the first lookup returns null. Skill-type and
 * currency-type methods map enum values onto shared icons. The login-bonus methods take their file
 * names from ResourcesConfig entries.
 */
using UnityEngine.UI;

public static class GameImageTool
{
    /// <summary>
    /// Only GetIconFrame and GetItemFrameBG use this folder prefix; the other methods take their
    /// folders from PathInfo.
    /// </summary>
    static string UICommonDir = "UIImage/Common/";
    public static SpriteInfo GetElementIcon(int element)
    {
        // Element 3 resolves to ImageElementPath + "element_3". There is no fallback here, unlike
        // SetElementIconAsync.
        string resPath = PathInfo.ImageElementPath + "element_" + element;
        SpriteInfo icon = Loader.GetSpriteInfo(resPath);
        return icon;
    }

    /// <summary>
    /// Passes element_0 to Loader.SetSpriteAsync as a second path alongside the requested element's
    /// path.
    /// </summary>
    public static void SetElementIconAsync(UIImage image, int element)
    {
        string resPath = PathInfo.ImageElementPath + "element_" + element;
        string resPath2 = PathInfo.ImageElementPath + "element_" + 0;
        Loader.SetSpriteAsync(image, resPath, resPath2, true);
    }

    public static SpriteInfo GetRarityIcon(int rarity)
    {
        string resPath = PathInfo.ImageRarityPath + "rarity_" + rarity;
        SpriteInfo icon = Loader.GetSpriteInfo(resPath);
        return icon;
    }

    /// <summary>
    /// Builds the same path as GetFrame but skips its retry with trump_frame_1.
    /// </summary>
    private static SpriteInfo GetRarityFrame(int rarity)
    {
        string resPath = PathInfo.ImageRarityPath + "trump_frame_" + rarity;
        SpriteInfo icon = Loader.GetSpriteInfo(resPath);
        return icon;
    }

    /// <summary>
    /// The hasStar flag picks the filled star or its empty background. GetBigStarIcon applies the
    /// same rule to the _big variants.
    /// </summary>
    public static SpriteInfo GetStarIcon(bool hasStar)
    {
        string resPath;
        if (hasStar)
            resPath = PathInfo.ImageOtherPath + "res_star";
        else
            resPath = PathInfo.ImageOtherPath + "res_star_bg";

        SpriteInfo icon = Loader.GetSpriteInfo(resPath);
        return icon;
    }

    public static SpriteInfo GetBigStarIcon(bool hasStar)
    {
        string resPath;
        if (hasStar)
            resPath = PathInfo.ImageOtherPath + "res_star_big";
        else
            resPath = PathInfo.ImageOtherPath + "res_star_bg_big";

        SpriteInfo icon = Loader.GetSpriteInfo(resPath);
        return icon;
    }
    /// <summary>
    /// Returns the same sprite as GetBigStarIcon(false).
    /// </summary>
    public static SpriteInfo GetStarBgBigIcon()
    {
        string resPath = PathInfo.ImageOtherPath + "res_star_bg_big";
        return Loader.GetSpriteInfo(resPath);
    }
    /// <summary>
    /// Returns the same sprite as GetStarIcon(false).
    /// </summary>
    public static SpriteInfo GetStarBgIcon()
    {
        string resPath = PathInfo.ImageOtherPath + "res_star_bg";
        return Loader.GetSpriteInfo(resPath);
    }

    public static SpriteInfo GetGoldIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_gold");
        return icon;
    }

    public static SpriteInfo GetBatchIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "batch_reward");
        return icon;
    }

    /// <summary>
    /// The large gold and soul icons come from the item folder (item_9, item_10). The small ones
    /// come from the other-images folder.
    /// </summary>
    public static SpriteInfo GetBigGoldIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_9");
        return icon;
    }

    public static SpriteInfo GetSoulIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_soul");
        return icon;
    }

    public static SpriteInfo GetBigSoulIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageItemPath + "item_10");
        return icon;
    }

    public static SpriteInfo GetFaithIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_faith");
        return icon;
    }

    public static SpriteInfo GetFriendlyIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_friend");
        return icon;
    }

    public static SpriteInfo GetHpIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_hp");
        return icon;
    }
    public static SpriteInfo GetAttackIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_attack");
        return icon;
    }

    public static SpriteInfo GetSpeedIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_speed");
        return icon;
    }

    public static SpriteInfo GetLoveIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_love");
        return icon;
    }

    /// <summary>
    /// Amounts of 4 or more share res_love_4. Lower values, including zero and negatives, are used
    /// as given: 2 gives res_love_2 and -1 gives res_love_-1.
    /// </summary>
    public static SpriteInfo GetLoveIcon(int amount)
    {
        if (amount >= 4) amount = 4;

        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_love_" + amount);
        return icon;
    }

    /// <summary>
    /// Clamped only from above, so an amount of 5 loads res_mood_2.
    /// </summary>
    public static SpriteInfo GetMoodIcon(int amount)
    {
        if (amount >= 2) amount = 2;

        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_mood_" + amount);
        return icon;
    }

    public static SpriteInfo GetRoleCoinIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "res_debris");
        return icon;
    }

    #region 朋友
    public static SpriteInfo GetGuanZhuIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "haoyou_guanzhu");
        return icon;
    }

    public static SpriteInfo GetFenSiIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "haoyou_fensi");
        return icon;
    }

    public static SpriteInfo GetHeiMingDanIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "haoyou_heimingdan");
        return icon;
    }

    public static SpriteInfo GetHuXiangGuanZhuIcon()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "haoyou_huxiangguanzhu");
        return icon;
    }
    #endregion

    public static SpriteInfo GetIconFrame(bool selected)
    {
        if (selected) return Loader.GetSpriteInfo(UICommonDir + "common_iconkuang_select");

        return Loader.GetSpriteInfo(UICommonDir + "common_iconkuang");
    }
    public static SpriteInfo GetUnknowRoleIcon()
    {
        return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_touxiangbiandui");
    }
    /// <summary>
    /// A fixed role foreground sprite (character_3101) serves as the placeholder image.
    /// </summary>
    public static SpriteInfo GetUnknowRoleImage()
    {
        return Loader.GetSpriteInfo(PathInfo.ImageRoleFgPath + "character_3101");
    }

    public static SpriteInfo GetDefaultItemFrameBG()
    {
        SpriteInfo frame = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "item_icon_bg");
        return frame;
    }

    /// <summary>
    /// When no sprite exists for the rarity, this falls back to frame_bg_1: rarity 9 without a
    /// frame_bg_9 returns frame_bg_1. The retry depends on Loader.GetSpriteInfo returning null for
    /// a missing path.
    /// </summary>
    public static SpriteInfo GetFrameBG(int rarity)
    {
        SpriteInfo frame = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "frame_bg_" + rarity);
        if (frame == null) frame = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "frame_bg_1");

        return frame;
    }

    /// <summary>
    /// The fallback here is memory_frame_2, not the _1 variant used by GetFrameBG and GetFrame.
    /// </summary>
    public static SpriteInfo GetMemoryFrame(int rarity)
    {
        SpriteInfo frame = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "memory_frame_" + rarity);
        if (frame == null) frame = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "memory_frame_2");

        return frame;
    }

    /// <summary>
    /// Any rarity without its own trump_frame sprite falls back to trump_frame_1.
    /// </summary>
    public static SpriteInfo GetFrame(int rarity)
    {
        SpriteInfo frame = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "trump_frame_" + rarity);
        if (frame == null) frame = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "trump_frame_1");

        return frame;
    }

    /// <summary>
    /// The enum's integer value becomes the suffix, so a FeedRecordType whose value is 2 loads
    /// feed_2.
    /// </summary>
    public static SpriteInfo GetFeedIcon(FeedRecordType degree)
    {
        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "feed_" + (int)degree); 
        return icon;
    }

    /// <summary>
    /// Battle-type skills share one corner icon and RoleSubSkill gets its own. Production and quest
    /// skills share a third. Any other value falls back to the battle corner icon.
    /// </summary>
    public static SpriteInfo GetSkillCornerIcon(SkillConfigType skillType)
    {
        switch (skillType)
        {
            case SkillConfigType.TrumpSkill:
            case SkillConfigType.RoleSkill:
            case SkillConfigType.MasterSubSkill:
            case SkillConfigType.TrumpSubSkill: return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_jiaobiaozhandou");
            case SkillConfigType.RoleSubSkill: return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_zhandoubeidong");
            case SkillConfigType.ProductSkill:
            case SkillConfigType.QuestSkill: return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_jiaobiaoshengchan");
        }
        
        return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_jiaobiaozhandou");
    }

    /// <summary>
    /// Unlike GetSkillCornerIcon, RoleSubSkill groups with the battle skills here. Unmatched values
    /// also default to the battle icon.
    /// </summary>
    public static SpriteInfo GetSkillTypeIcon(SkillConfigType skillType)
    {
        switch (skillType)
        {
            case SkillConfigType.TrumpSkill:
            case SkillConfigType.RoleSkill:
            case SkillConfigType.MasterSubSkill:
            case SkillConfigType.TrumpSubSkill:
            case SkillConfigType.RoleSubSkill: return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_zhandou");
            case SkillConfigType.ProductSkill:
            case SkillConfigType.QuestSkill: return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_shengchan"); 
        }

        return Loader.GetSpriteInfo(PathInfo.ImageOtherPath + "icon_zhandou");
    }

    public static SpriteInfo GetChipFramBG(int rarity)
    {
        string resPath = PathInfo.ImageRarityPath + "chip_" + rarity;
        SpriteInfo icon = Loader.GetSpriteInfo(resPath);
        return icon;
    }
    
    public static SpriteInfo GetItemFrameBG()
    {
        SpriteInfo icon = Loader.GetSpriteInfo(UICommonDir + "common_sucaiiconbgnew");
        return icon;
    }

    /// <summary>
    /// The entry's icon_big name is appended to the login-bonus folder, and login_bonus_bg_9001 is
    /// used if that sprite is missing. Because res is read directly, res_id is expected to name an
    /// existing ResourcesConfig entry.
    /// </summary>
    public static SpriteInfo GetLoginBonusBG(int res_id)
    {
        ResourcesConfig res = ConfigModel<ResourcesConfig>.Get(res_id);

        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageLoginBonusBgPath + res.icon_big);

        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageLoginBonusBgPath + "login_bonus_bg_9001");
        }         
        return icon;
    }

    /// <summary>
    /// Same lookup as GetLoginBonusBG, but it reads the icon field and falls back to
    /// login_bonus_9001.
    /// </summary>
    public static SpriteInfo GetLoginBonusTitle(int res_id)
    {
        ResourcesConfig res = ConfigModel<ResourcesConfig>.Get(res_id);

        SpriteInfo icon = Loader.GetSpriteInfo(PathInfo.ImageLoginBonusBgPath + res.icon);

        if (icon == null)
        {
            icon = Loader.GetSpriteInfo(PathInfo.ImageLoginBonusBgPath + "login_bonus_9001");
        }
        return icon;
    }

    /// <summary>
    /// Each currency type maps to a fixed ItemConfig id, and that item's GetIcon supplies the
    /// sprite. Gold (9) and soul (10) match the items used by GetBigGoldIcon and GetBigSoulIcon.
    /// faith and faith_free share id 8. ap and unlisted types return null, so callers must handle a
    /// missing icon.
    /// </summary>
    public static SpriteInfo GetResIcon(CRUnit.Type type)
    {
        switch(type)
        {
            case CRUnit.Type.ap: return null;
            case CRUnit.Type.exp: return ConfigModel<ItemConfig>.Get(12).GetIcon();
            case CRUnit.Type.faith: return ConfigModel<ItemConfig>.Get(8).GetIcon();
            case CRUnit.Type.faith_free: return ConfigModel<ItemConfig>.Get(8).GetIcon();
            case CRUnit.Type.gold : return ConfigModel<ItemConfig>.Get(9).GetIcon();
            case CRUnit.Type.soul : return ConfigModel<ItemConfig>.Get(10).GetIcon();
            case CRUnit.Type.friendly : return ConfigModel<ItemConfig>.Get(11).GetIcon();
            case CRUnit.Type.rolecoin : return ConfigModel<ItemConfig>.Get(6).GetIcon();
            default: return null;
        }
    }
    /// <summary>
    /// Any evo above 0 loads skin_0. Zero or a negative evo, including the default argument, loads
    /// skin_0y.
    /// </summary>
    public static SpriteInfo GetDefaultSkinIcon(int evo = 0)
    {
        string resPath = PathInfo.ImageSkinIconPath;
        if (evo > 0)
            resPath += "skin_0";
        else
            resPath += "skin_0y";
        SpriteInfo icon = Loader.GetSpriteInfo(resPath);
        return icon;
    }
}
