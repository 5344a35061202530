/*
 * Wraps one skill row behind ISkillConfig for UI use: name, description, icons, type text and
 * unlock text. When loading finishes, skill_type is cast to SkillConfigType and the row registers
 * itself with SkillConfigManager. The type text and the corner and type icons read that cast
 * value, so they depend on OnCheckLoadEnded having run. The two sprite getters fall back to the
 * fight_skill_1 image when the resource row or the sprite is missing.
 */
using LitJson;
using System;
using System.Collections.Generic;

public class SkillConfig : ConfigModel<SkillConfig>, ISkillConfig
{
    /// <summary>
    /// Labels chosen by GetSkillTypeText; the strings are used as stored.
    /// </summary>
    readonly string[] SkillTypeTexts = new string[]
    {
		"#$345e5d$#",
        "#$e0c278c2$#",
    };

    public int skill_id;
    public int skill_type;
	public string skill_name;
	public int element;
	/// <summary>
	/// 实装时期
	/// </summary>
	public string activity;
	public string description;
	public string description2;
	public string target_range;
	public int effect;
	public int skill_base;
	public int skill_rate;
	public List<int> TargetSkillEffect;
	public string actor_effect_range;
	public List<int> ActorSkillEffect;
	public int power;
	public int resource_id;
    public int anime_id;
    
    // 开启条件
    public bool OpenState { get; set; }
    /// <summary>
    /// Set only in OnCheckLoadEnded, from skill_type.
    /// </summary>
    public SkillConfigType ConfigType { get; private set; }
    public Condition Opencondition;
    public int Openlevel { get; private set; }
    public int OpenBreakLv { get; private set; }
    public int OpenEvoLevel { get; private set; }

    public string GetSkillTypeText()
    {
        // ProductSkill and QuestSkill get entry 1. Every other type, including values outside the
        // listed cases, gets entry 0.
        switch (ConfigType)
        {
            case SkillConfigType.TrumpSkill:
            case SkillConfigType.RoleSkill:
            case SkillConfigType.MasterSubSkill:
            case SkillConfigType.TrumpSubSkill:
            case SkillConfigType.RoleSubSkill:
                return SkillTypeTexts[0];
            case SkillConfigType.ProductSkill:
            case SkillConfigType.QuestSkill:
                return SkillTypeTexts[1];
            default:
                return SkillTypeTexts[0];
        }
    }

    public int GetID()
    {
        return skill_id;
    }

    public string GetDescription()
    {
        return description;
    }

    /// <summary>
    /// Ignores this instance and looks the id up in the shared Datas table; returns null when the
    /// id is absent.
    /// </summary>
    public ISkillConfig GetConfig(int id)
    {
        if (Datas.ContainsKey(id))
        {
            return Datas[id];
        }
        return null;
    }

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        // The cast accepts any integer, so an unlisted skill_type still yields a SkillConfigType
        // value and falls into the default branches.
        ConfigType = (SkillConfigType)skill_type;
        SkillConfigManager.AddSkill(this);
    }

    public string GetSkillName()
    {
        return skill_name;
    }

    public SpriteInfo GetCornerSprite()
    {
        return GetCornerIcon();
    }

    public SpriteInfo GetSkillSprite()
    {
        return GetIcon();
    }

    public SpriteInfo GetTypeSprite()
    {
        return GetTypeIcon();
    }

    public string GetConditionText(RoleModel role = null)
    {
        var res = string.Empty;
        // Only the condition's Unit is described, and no unit gives an empty string. Most cases
        // pass values[0] to ConditionConfig. CurrentRoleEnd asks for the CurrentRoleBup text with
        // no value. CurrentRoleSupMax needs role to be supplied, because it reads the role's
        // rarity.
        var u = Opencondition.Unit;
        if (u == null) return res;
        switch (u.type)
        {
            case ConditionType.CurrentRoleEup:
                res = ConditionConfig.Get(ConditionType.CurrentRoleEup, u.values[0]);
                break;
            case ConditionType.CurrentRoleSup:
                res = ConditionConfig.Get(ConditionType.CurrentRoleSup, u.values[0]);
                break;
            case ConditionType.CurrentRoleBup:
                res = ConditionConfig.Get(ConditionType.CurrentRoleBup, u.values[0]);
                break;
            case ConditionType.CurrentRoleEnd:
                res = ConditionConfig.Get(ConditionType.CurrentRoleBup);
                break;
            case ConditionType.CurrentRoleSupMax:
                // The shown number comes from ExtraType.GetStarRarity, given
                // GameConfigConfig.User.MaxLvRoleEup, the unit value and the role's rarity.
                res = ConditionConfig.Get(ConditionType.CurrentRoleSupMax, 
                    ExtraType.GetStarRarity(ConfigModel<GameConfigConfig>.User.MaxLvRoleEup,
                    u.values[0], role.Config.rarity));
                break;
            default:
                break;
        }
        return res;
    }

    public string GetTypeText()
    {
        return GetSkillTypeText();
    }

    public ConditionUnit GetOpenUnit()
    {
        return Opencondition.Unit;
    }

    public SpriteInfo GetIcon()
    {
        // Has two fallbacks. With no ResourcesConfig row, fight_skill_1 is returned at once; if
        // the row's icon fails to load, the same image is used.
        var icon = ConfigModel<ResourcesConfig>.Get(resource_id);

        if (null == icon)
        {
            return Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        }
        var si = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + icon.icon);

        if (null == si)
        {
            si = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        }

        return si;
    }

    public SpriteInfo GetBigIcon()
    {
        // Same fallbacks as GetIcon, but loads icon_big.
        var icon = ConfigModel<ResourcesConfig>.Get(resource_id);

        if (null == icon)
        {
            return Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        }
        var si = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + icon.icon_big);

        if (null == si)
        {
            si = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        }

        return si;
    }

    public SpriteInfo GetCornerIcon()
    {
        return GameImageTool.GetSkillCornerIcon(ConfigType);
    }

    public SpriteInfo GetTypeIcon()
    {
        return GameImageTool.GetSkillTypeIcon(ConfigType);
    }

	public SpriteInfo GetElementIcon()
	{
		return GameImageTool.GetElementIcon(this.element);
    }

    public bool IsRoleActiveDamageSkill
    {
        get
        {
            // Example: target_range "3:1" with skill_type 2 and skill_rate 5 gives true, while "3"
            // alone or "3:0" gives false. target_range must not be null.
            var tr = this.target_range.Split(':');
            return this.skill_type == 2 && this.skill_rate > 0 && tr.Length > 1 && tr[1].Equals("1");
        }
    }
}
