/*
 * Trump config row, plus runtime links to its sub-skills and its bup rows. SetSubSkillInfo scans
 * SubSkillId and assigns the sub-skills it finds to MasterSkill or SubSkill according to
 * skill_type. Each TrumpBupConfig registers itself here through AddBupConfig after it loads, keyed
 * by its star, so GetBup returns results only once those rows have loaded. The remaining methods
 * resolve icons and frames through GameImageTool or Loader, falling back to a default sprite where
 * the specific one is missing. OpenInfoView opens a preview view bound to this row.
 */
using System.Collections.Generic;
/// <summary>
///	 战纹配置 ClassName: TrumpConfig
/// </summary>
public partial class TrumpConfig : ConfigModel<TrumpConfig>
{
	public int trump_id;
	/// <summary>
    /// 战纹名称
    /// </summary>
	public string trump_name;
	/// <summary>
    /// 稀有度
    /// </summary>
	public int rarity;
	/// <summary>
    /// 属性
    /// </summary>
	public int element;
	/// <summary>
    /// skin_id
    /// </summary>
	public int role_skin_id;
	/// <summary>
    /// 角色ID
    /// </summary>
	public int role_id;
	/// <summary>
    /// 攻击力
    /// </summary>
	public int attack;
	/// <summary>
    /// 体力
    /// </summary>
	public int hp;
	/// <summary>
    /// 速度
    /// </summary>
	public int speed;
	/// <summary>
    /// 战纹属性攻击力上限
    /// </summary>
	public int attack_up;
	/// <summary>
    /// 战纹属性体力上限
    /// </summary>
	public int hp_up;
	/// <summary>
    /// 战纹属性速度上限
    /// </summary>
	public int speed_up;
	/// <summary>
    /// 战纹突破
    /// </summary>
	public int trump_bup;
	/// <summary>
    /// 分解
    /// </summary>
	public Reward Decompose;
	/// <summary>
    /// 回收
    /// </summary>
	public Reward Sell;
	/// <summary>
    /// 初始星级
    /// </summary>
	public int star;
	/// <summary>
    /// 技能主ID
    /// </summary>
	public int skill_id;
	/// <summary>
    /// 技能备注
    /// </summary>
	public string skill_remark;
	/// <summary>
    /// 副技能ID
    /// </summary>
	public List< int> SubSkillId;
	/// <summary>
    /// 副技能备注
    /// </summary>
	public string sub_skill_remark;
	/// <summary>
    /// 资源ID
    /// </summary>
	public int resource_id;
	/// <summary>
    /// 描述
    /// </summary>
	public string description;
	/// <summary>
    /// 图鉴ID
    /// </summary>
	public int gallery_id;
}
public partial class TrumpConfig : ConfigModel<TrumpConfig>
{
    /// <summary>
    /// 是复合技能
    /// </summary>
    public SubSkillConfig SubSkill { get; private set; }

    /// <summary>
    /// 主技能
    /// </summary>
    public SubSkillConfig MasterSkill { get; private set; }

    public void SetSubSkillInfo()
    {
        // SubSkillId must be non-null. IDs with no SubSkillConfig are skipped, types other than
        // the two checked are ignored, and when several IDs share a type the last one wins.
        foreach (int id in SubSkillId)
        {
            SubSkillConfig config = ConfigModel<SubSkillConfig>.Get(id);
            if (config == null)
                continue;
            if (config.skill_type == (int)SkillConfigType.MasterSubSkill)
                MasterSkill = config;
            else if (config.skill_type == (int)SkillConfigType.TrumpSubSkill)
                SubSkill = config;
        }
    }

    /// <summary>
    /// Keyed by star, so a second bup row with the same star replaces the first.
    /// </summary>
    private Dictionary<int, TrumpBupConfig> _bups = new Dictionary<int, TrumpBupConfig>();
    public void AddBupConfig(TrumpBupConfig trumpBup)
    {
        _bups[trumpBup.star] = trumpBup;
    }

    public TrumpBupConfig GetBup(int star)
    {
        // Returns null for a star that has no registered row.
        if (_bups.ContainsKey(star))
            return _bups[star];
        return null;
    }

    public SpriteInfo GetElementIcon()
    {
        return GameImageTool.GetElementIcon(element);
    }

    public SpriteInfo GetRarityFrame()
    {
        return GameImageTool.GetFrame(rarity);
    }

    public SpriteInfo GetRarityIcon()
    {
        return GameImageTool.GetRarityIcon(rarity);
    }

    /// <summary>
    /// 获得技能图标
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetIcon()
    {
        ResourcesConfig Resource;
        Resource = ConfigModel<ResourcesConfig>.Get(this.resource_id);
        // resource_id must resolve to a ResourcesConfig, because Resource.icon is read with no
        // null check; only a missing sprite falls back to "trump_0".
        var iconSprite = Loader.GetSpriteInfo(PathInfo.ImageTrumpPath + Resource.icon);
        if (iconSprite == null)
        {
            iconSprite = Loader.GetSpriteInfo(PathInfo.ImageTrumpPath + "trump_0");
        }
        return iconSprite;
    }

    /// <summary>
    /// 获得技能图标
    /// </summary>
    /// <returns></returns>
    public SpriteInfo GetIconBig()
    {
        ResourcesConfig Resource;
        Resource = ConfigModel<ResourcesConfig>.Get(this.resource_id);
        // Follows the same rule as GetIcon, with "trump_0_big" as the fallback.
        var iconSprite = Loader.GetSpriteInfo(PathInfo.ImageTrumpPath + Resource.icon_big);
        if (iconSprite == null)
        {
            iconSprite = Loader.GetSpriteInfo(PathInfo.ImageTrumpPath + "trump_0_big");
        }
        return iconSprite;
    }

    public SpriteInfo GetRarityBattleFrame()
    {
        // Builds the sprite name from rarity; for example rarity 3 gives "Rarity/rareframe_3". If
        // that sprite is missing it falls back to the rarity-1 frame.
        var value = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "rareframe_" + rarity);
        if (value == null)
        {
            value = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "rareframe_1");
        }
        return value;
    }

    public SpriteInfo GetFrameBG()
    {
        // Same pattern as the battle frame: "frame_bg_" plus rarity, falling back to "frame_bg_1".
        var value = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "frame_bg_" + rarity);
        if (value == null)
        {
            value = Loader.GetSpriteInfo(PathInfo.ImageRarityPath + "frame_bg_1");
        }
        return value;
    }

    public void OpenInfoView()
    {
        // The view opens asynchronously, and the callback casts the result to TrumpPreView and
        // binds this row once the view exists.
        ViewController.Navigation.OpenViewAsync<TrumpPreView>(false, ret =>
        {
            (ret as TrumpPreView).SetConfig(this);
        });
    }
}
