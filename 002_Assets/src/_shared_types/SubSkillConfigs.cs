/*
 * Sub-skill config row that also implements ISkillConfig. After loading, OnCheckLoadEnded casts
 * skill_type to ConfigType and registers the row with SkillConfigManager. Lookups by ID, and the
 * type-driven text and icon methods, rely on that step having run. Create parses target_range into
 * a Com_TargetRange, and GetConditionText turns the open condition into display text. The icon
 * getters resolve sprites through ResourcesConfig and fall back to a fixed default sprite.
 */
using System;
/// <summary>
///	 配置 ClassName: SubSkillConfig
/// </summary>
public partial class SubSkillConfig : ConfigModel<SubSkillConfig>, ISkillConfig
{
    /// <summary>
    /// Built for each instance when it is constructed, so ConfigTextManager.entryMap must already
    /// hold entries 345 and 273 by then. GetSkillTypeText returns index 0 or index 1 of this array.
    /// </summary>
    readonly string[] SkillTypeTexts = new string[]
    {
        ConfigTextManager.entryMap[345].v,           //合作技能
        ConfigTextManager.entryMap[273].v                //任务技能
    };   
    /// <summary>
    /// 副技能ID
    /// </summary>
    public int sub_skill_id;

    /// <summary>
    /// 技能类型
    /// </summary>
    public int skill_type;

    /// <summary>
    /// 技能名称
    /// </summary>
    public string name;

    /// <summary>
    /// 技能备注名称
    /// </summary>
    public string remark;

    /// <summary>
    /// 作用范围描述
    /// </summary>
    public string target_range;

    /// <summary>
    /// 描述
    /// </summary>
    public string description;
    
    /// <summary>
    /// 战斗配置   0战斗  1 非战斗
    /// </summary>
    public int isbattle;

    /// <summary>
    /// 属性计算方式
    /// </summary>
    public Operation PropertyRate;

    /// <summary>
    /// 触发条件
    /// </summary>
    public Condition Condition;

    /// <summary>
    /// 开放条件
    /// </summary>
    public Condition Opencondition;

    /// <summary>
    /// 资源ID
    /// </summary>
    public int resource_id;

    public static void Reset()
    {

    }

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        // ConfigType is assigned only here. Until this runs it keeps the enum default, and
        // GetSkillTypeText, GetCornerIcon and GetTypeIcon all read it.
        ConfigType = (SkillConfigType)this.skill_type;
        // Registering makes this row reachable through SkillConfigManager.Get; a later row with
        // the same sub_skill_id replaces this one.
        SkillConfigManager.AddSkill(this);
    }

    /// <summary>
    /// 取得所有技能的作用范围
    /// </summary>
    /// <returns></returns>
    public Com_TargetRange Create()
    {
        Com_TargetRange range = new Com_TargetRange();
        // target_range is a ';'-separated list of filters, each written as Type:team:value. For
        // example "all:0" yields a single filter with IsActorTeam true, and a default-case type
        // written as "X:1:3" yields IsActorTeam false with Value 3.
        string[] filters = target_range.Split(';');
        for (int i = 0; i < filters.Length; i++)
        {
            string[] filterInfos = filters[i].Split(':');
            Com_Filter filter = new Com_Filter();
            filter.Type = (Com_TargetRange.TargetRangeType)Enum.Parse(typeof(Com_TargetRange.TargetRangeType), filterInfos[0].ToString());
            switch (filter.Type)
            {
                case Com_TargetRange.TargetRangeType.self:
                    // self reads no further fields and always sets IsActorTeam.
                    filter.IsActorTeam = true;
                    break;
                case Com_TargetRange.TargetRangeType.all:
                case Com_TargetRange.TargetRangeType.all_ignoreself:
                    // Only the exact string "0" marks the actor's team; any other second field
                    // gives false, and a missing second field throws.
                    filter.IsActorTeam = (filterInfos[1] == "0");
                    break;
                default:
                    filter.IsActorTeam = (filterInfos[1] == "0");
                    // Every type not listed above needs a third field, which is converted with
                    // ToInt into Value.
                    filter.Value = filterInfos[2].ToInt();
                    break;
            }
            range.Filter.Add(filter);
        }
        return range;
    }

    public bool OpenState { get; set; }

    public SkillConfigType ConfigType { get; private set; }

    public int Openlevel { get; private set; }
    public int OpenBreakLv { get; private set; }        //开放突破等级
    public int OpenEvoLevel { get; private set; }        //开放进化等级
    public int GetID()
    {
        return this.sub_skill_id;
    }

    public string GetDescription()
    {
        return this.description;
    }

    public string GetSkillTypeText()
    {
        // The battle-side types map to text 0, and ProductSkill and QuestSkill map to text 1. Any
        // other value falls through to text 0.
        switch (this.ConfigType)
        {
			case SkillConfigType.TrumpSkill:
			case SkillConfigType.RoleSkill:
			case SkillConfigType.MasterSubSkill:
			case SkillConfigType.TrumpSubSkill:
			case SkillConfigType.RoleSubSkill:
				{
					return this.SkillTypeTexts[0];
				}
			case SkillConfigType.ProductSkill:
			case SkillConfigType.QuestSkill:
				{
					return this.SkillTypeTexts[1];
				}
        }
		return this.SkillTypeTexts[0];
    }

    public ISkillConfig GetConfig(int id)
    {
        // Reads the shared Datas table by ID instead of using this instance, and returns null when
        // the ID is absent.
        if (ConfigModel<SubSkillConfig>.Datas.ContainsKey(id))
            return ConfigModel<SubSkillConfig>.Datas[id];
        return null;
    }

    public string GetSkillName()
    {
        return this.name;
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
        string text = string.Empty;
        // This local name hides the Opencondition field and holds that condition's unit; a null
        // unit returns an empty string.
        var Opencondition = this.Opencondition.Unit;
        if (Opencondition == null)
            return text;
        switch (Opencondition.type)
        {
            case ConditionType.CurrentRoleEup:
                text = ConditionConfig.Get(ConditionType.CurrentRoleEup, Opencondition.values[0]);
                break;
            case ConditionType.CurrentRoleSup:
                text = ConditionConfig.Get(ConditionType.CurrentRoleSup, Opencondition.values[0]);
                break;
            case ConditionType.CurrentRoleBup:
                text = ConditionConfig.Get(ConditionType.CurrentRoleBup, Opencondition.values[0]);
                break;
            case ConditionType.CurrentRoleEnd:
                // CurrentRoleEnd reuses the CurrentRoleBup text and passes no value.
                text = ConditionConfig.Get(ConditionType.CurrentRoleBup);
                break;
            case ConditionType.CurrentRoleSupMax:
                // Only this case reads role, so role must be non-null for CurrentRoleSupMax. The
                // value shown comes from ExtraType.GetStarRarity applied to the MaxLvRoleEup
                // table, values[0] and the role's rarity.
                text = ConditionConfig.Get(ConditionType.CurrentRoleSupMax, ExtraType.GetStarRarity(ConfigModel<GameConfigConfig>.User.MaxLvRoleEup, Opencondition.values[0], role.Config.rarity));
                break;
            default:
                break;
        }
        return text;
    }

    public ConditionUnit GetOpenUnit()
    {
        return Opencondition.Unit;
    }

    /// <summary>
    /// 获得技能图标
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetIcon()
    {
        // Falls back to "fight_skill_1" in three cases: resource_id is 0, no ResourcesConfig
        // exists for the ID, or no sprite exists for its icon name.
        if (this.resource_id == 0)
        {
            // 如果未成功找到，则使用默认图标
            return Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        }
        else
        {
            ResourcesConfig Resource;
            Resource = ConfigModel<ResourcesConfig>.Get(this.resource_id);
            if (Resource == null)
            {
                return Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
            }
            SpriteInfo spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + Resource.icon);
            if (spriteInfo == null)
            {
                // 如果未成功找到，则使用默认图标
                spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
            }
            return spriteInfo;
        }
    }

    /// <summary>
    /// 获取大图标图片设定
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetBigIcon()
    {
        // Uses the same fallback chain as GetIcon but reads icon_big; the fallback is still
        // "fight_skill_1".
        if (this.resource_id == 0)
            return Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        ResourcesConfig Resource;
        Resource = ConfigModel<ResourcesConfig>.Get(this.resource_id);
        if (Resource == null)
        {
            return Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        }
        SpriteInfo spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + Resource.icon_big);
        if (spriteInfo == null)
        {
            spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageSkillPath + "fight_skill_1");
        }
        return spriteInfo;
    }

    /// <summary>
    /// 取得右下标图标
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetCornerIcon()
    {
        // Depends only on ConfigType, so the result reflects this row only after OnCheckLoadEnded
        // has run.
        return GameImageTool.GetSkillCornerIcon(ConfigType);
    }

    /// <summary>
    /// 取得类型图标
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetTypeIcon()
    {
        return GameImageTool.GetSkillTypeIcon(ConfigType);
    }

    /// <summary>
    /// 获得属性图标
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetElementIcon()
    {
        // Always requests element 1, whatever this row holds.
        return GameImageTool.GetElementIcon(1);
    }
}
