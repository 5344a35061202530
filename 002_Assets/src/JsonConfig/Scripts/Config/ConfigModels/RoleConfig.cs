/*
 * Holds one role's loaded config row and derives gameplay and display data from it by looking up
 * other config tables. Level stats come from a base value plus a per-level growth value. Icons,
 * Spine and voice paths go through the default skin (skin_default to SkinConfig to
 * ResourcesConfig), while GetCharaIcon keys ResourcesConfig by role_id directly. Voice clips pick
 * a child or grown folder from the star value and take the file name from a VoiceType member name.
 * Loved foods and gifts are built lazily from the offset dictionaries and cached in lists.
 */
using LitJson;
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoleConfig : ConfigModel<RoleConfig>
{
	/// <summary>
	/// 角色ID
	/// </summary>
	public int role_id;
	/// <summary>
	/// 角色名字
	/// </summary>
	public string role_name;
	/// <summary>
	/// 稀有度
	/// </summary>
	public int rarity;
	/// <summary>
	/// 元素类型
	/// </summary>
	public int element;
	/// <summary>
	/// 角色属性
	/// </summary>
	public int role_nature;
	/// <summary>
	/// 默认皮肤
	/// </summary>
	public int skin_default;
	/// <summary>
	/// 描述
	/// </summary>
	public string description;
	/// <summary>
	/// 默认技能描述
	/// </summary>
	public string default_skill_remark;
	/// <summary>
	/// 角色来源
	/// </summary>
	public int come_from;
	/// <summary>
	/// 攻击初始值
	/// </summary>
	public int attack;
	/// <summary>
	/// HP初始值
	/// </summary>
	public int hp;
	/// <summary>
	/// 速度初始值
	/// </summary>
	public int speed;
	/// <summary>
	/// 生产力初始值
	/// </summary>
	public int product;
	/// <summary>
	/// QUEST初始值
	/// </summary>
	public int autoquest;
	/// <summary>
	/// 攻击成长值
	/// </summary>
	public int attack_up;
	/// <summary>
	/// hp成长值
	/// </summary>
	public int hp_up;
	/// <summary>
	/// 速度成长值
	/// </summary>
	public int speed_up;
	/// <summary>
	/// 生产力成长值
	/// </summary>
	public int product_up;
	/// <summary>
	/// QUEST成长值
	/// </summary>
	public int autoquest_up;
	/// <summary>
	/// 默认技能编号
	/// </summary>
	public List<int> DefaultSkillId;
	/// <summary>
	/// 角色技能ID组
	/// </summary>
	public List<int> SkillIds;
	/// <summary>
	/// 角色分解奖励
	/// </summary>
	public Reward Decompose;
	/// <summary>
	/// 嫌弃的礼物偏移
	/// </summary>
	public Dictionary<string, string> GiftOffset;
	/// <summary>
	/// 嫌弃的食物偏移
	/// </summary>
	public Dictionary<string, string> FoodOffset;
	/// <summary>
	/// 成长属性
	/// </summary>
	public int role_bup;
    /// <summary>
    /// CV
    /// </summary>
    public int voice_id;
    /// <summary>
    /// 解锁好感度
    /// </summary>
    public int gallery_id;


    /// <summary>
    /// 主人说话
    /// </summary>
    private const string VoicePathFormat = "Live2D/{0}/sounds/{1}";
    /// <summary>
    /// 幼生
    /// </summary>
    private const string ChildVoicePathFormat = "Live2D/{0}y/sounds/{1}";

	//喜欢的食物字典
	private List<ItemConfig> mLoveFoods = new List<ItemConfig>();
	/// <summary>
	/// 喜欢的食物
	/// </summary>
	public List<ItemConfig> LoveFoods
	{
		// Builds the list on first use. Each FoodOffset key is parsed as an item id and looked up
		// in ItemConfig, and the item is kept only if it exists and its value parses to 1. Once
		// the list has entries it is returned as is; while it stays empty, every read walks the
		// dictionary again. Callers get the cached list instance itself.
		get{
			if(mLoveFoods==null||mLoveFoods.Count <= 0){
				using(var ite = FoodOffset.GetEnumerator()){
					while(ite.MoveNext()){
						var c = ConfigModel<ItemConfig>.Get(ite.Current.Key.ToInt());
						if(c!=null){
							if(ite.Current.Value.ToInt() == 1)
							{
								mLoveFoods.Add(c);
							}
						}
					}
				}
			}
			return mLoveFoods;
		}
	}

	//喜欢的礼物字典
	private List<ItemConfig> mLoveGifts = new List<ItemConfig>();
	/// <summary>
	/// 喜欢的礼物
	/// </summary>
	public List<ItemConfig> LoveGifts
	{
		// Same lazy build as LoveFoods, but over GiftOffset: keys are item ids, and existing items
		// whose value parses to 1 are cached in mLoveGifts.
		get{
			if(mLoveGifts==null||mLoveGifts.Count <= 0){
				using(var ite = GiftOffset.GetEnumerator()){
					while(ite.MoveNext()){
						var c = ConfigModel<ItemConfig>.Get(ite.Current.Key.ToInt());
						if(c!=null){
							if(ite.Current.Value.ToInt() == 1)
							{
								mLoveGifts.Add(c);
							}
						}
					}
				}
			}
			return mLoveGifts;
		}
	}

	/// <summary>
	/// Linear growth, so level 1 yields the base value. Example: base 100, growth 12, level 5 gives
	/// 100 + 12 × 4 = 148.
	/// </summary>
	public int AttributeFormula(int value, int upvalue, int lv)
	{
		return value + upvalue * (lv - 1);
	}

    /// <summary>
    /// Picks the base/growth field pair for the attribute and applies AttributeFormula; an
    /// attribute not listed in the switch returns 0.
    /// </summary>
    public int GetAttribute(BasicAttribute type, int lv)
	{
		int res = 0;
		switch (type)
		{
		case BasicAttribute.Hp:
			res = AttributeFormula(hp, hp_up, lv);
			break;
		case BasicAttribute.Attack:
			res = AttributeFormula(attack, attack_up, lv);
			break;
		case BasicAttribute.Speed:
			res = AttributeFormula(speed, speed_up, lv);
			break;
		case BasicAttribute.Quest:
			res = AttributeFormula(autoquest, autoquest_up, lv);
			break;
		case BasicAttribute.Production:
			res = AttributeFormula(product, product_up, lv);
			break;
		}
		return res;
	}

    /// <summary>
    /// Looks up ResourcesConfig by role_id rather than through the skin. It builds the book image
    /// path from book_bg, appends the SkinModel suffix for star only when that suffix is non-empty,
    /// and falls back to the unknown-role icon when no sprite loads.
    /// </summary>
    public SpriteInfo GetCharaIcon(int star = 0)
    {
        ResourcesConfig config = ConfigModel<ResourcesConfig>.Get(role_id);
        SpriteInfo si = null;
        string icon = PathInfo.ImageBookPath + config.book_bg;

        string suffix = SkinModel.GetSuffix(star);
        if (!string.IsNullOrEmpty(suffix))
        {
            icon += suffix;
        }

        si = Loader.GetSpriteInfo(icon);

		if (null == si)
		{
			si = GameImageTool.GetUnknowRoleIcon();
		}

        return si;
	}

    /// <summary>
    /// 获取角色默认头像
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    public SpriteInfo GetDefaultIcon(int star)
    {
        // Passes star to the default skin's GetIcon as its evolution value, so skin_default must
        // name a loaded SkinConfig.
        return GetDefaultSkin().GetIcon(star);
    }

    /// <summary>
    /// 设置角色默认头像
    /// </summary>
    /// <param name="img"></param>
    /// <param name="star"></param>
    public void SetDefaultIcon(UIImage img, int star)
    {
        // Loads through the default skin's asynchronous SetIcon with nativeSize off.
        GetDefaultSkin().SetIcon(img, star, false);
    }

	public SkinConfig GetDefaultSkin()
	{
		return ConfigModel<SkinConfig>.Get(skin_default);
	}

    public ResourcesConfig GetDefaultSkinResource()
    {
        // Two-step lookup: skin_default gives the SkinConfig, whose resource_id gives the
        // ResourcesConfig holding the live2d and spine names.
        return ConfigModel<ResourcesConfig>.Get(GetDefaultSkin().resource_id);
    }

	/// <summary>
	/// 介绍语音
	/// </summary>
	public AudioPlayer PlayIntroduceVoice(int star = 0)
	{
        // Star 0 plays the gallery row's voice1 from the child folder (live2d name with "y"
        // appended). Any other star, negatives included, plays voice2 from the normal folder. The
        // gallery row is keyed by role_id.
        var resource = GetDefaultSkinResource();
        var gallery = ConfigModel<RoleCharaGalleryConfig>.Get(this.role_id);

        if (star == 0)
        {
            return AudioPlayer.PlayCV(string.Format(ChildVoicePathFormat, resource.live2d, gallery.voice1));
        }
        return AudioPlayer.PlayCV(string.Format(VoicePathFormat, resource.live2d, gallery.voice2));
	}

    /// <summary>
    /// 介绍语音
    /// </summary>
	public string GetIntroduceVoicePath(int star = 0)
    {
        // Builds the same path PlayIntroduceVoice would play, with the same star 0 versus other
        // split, but returns it without playing.
        var resource = GetDefaultSkinResource();
        var gallery = ConfigModel<RoleCharaGalleryConfig>.Get(this.role_id);

        if (star == 0)
        {
            return string.Format(ChildVoicePathFormat, resource.live2d, gallery.voice1);
        }
        return string.Format(VoicePathFormat, resource.live2d, gallery.voice2);
    }

	/// <summary>
	/// 战斗胜利语音
	/// </summary>
	public AudioPlayer PlayBattleVictoryVoice(int star)
	{
		return PlayRoleVoice(star, VoiceType.y_battle_win);
	}

	/// <summary>
	/// 战斗失败语音
	/// </summary>
	public AudioPlayer PlayBattleFailVoice(int star)
	{
		return PlayRoleVoice(star, VoiceType.y_battle_lose);
	}

	/// <summary>
	/// 进入战斗语音
	/// </summary>
	public AudioPlayer PlayBattleEnterVoice(int star)
	{
		return PlayRoleVoice(star, VoiceType.y_battle_init);
	}

	/// <summary>
	/// 出行时走路语音
	/// </summary>
	public AudioPlayer PlayWalkVoice(int star)
	{
		// Walking is the one voice type with two variants; PlayRoleVoice chooses between them at
		// random.
		return PlayRoleVoice(star, VoiceType.y_walk_h_01);
	}

	/// <summary>
	/// 战斗攻击语音
	/// </summary>
	public AudioPlayer PlayBattleAttackVoice(int star)
	{
		return PlayRoleVoice(star, VoiceType.y_attack);
	}

	/// <summary>
	/// 组队出发语音
	/// </summary>
	public AudioPlayer PlayStartForVoice(int star)
	{
		return PlayRoleVoice(star, VoiceType.y_duizhang);
	}

	/// <summary>
	/// 提取宝物语音
	/// </summary>
	public AudioPlayer PlayComeBackVoice(int star)
	{
		return PlayRoleVoice(star, VoiceType.y_tiqu);
	}

	/// <summary>
	/// Builds a clip name from the VoiceType value. The walk type is randomly shifted by 0 or 2. A
	/// star above 0 then adds 1 and uses the normal folder; a star of 0 or less keeps the value and
	/// uses the child folder. The code therefore treats the grown variant of each voice as the enum
	/// value right after its child variant. Example: if y_walk_h_01 is N and the random offset is
	/// 1, star 2 plays member N+3 from the normal folder.
	/// </summary>
	private AudioPlayer PlayRoleVoice(int star, VoiceType voiceType)
    {
        string path = null;
		int typeNumb = (int)voiceType;

		//走路语音 两句轮个
		if (voiceType == VoiceType.y_walk_h_01)
		{
			// Next(0, 2) excludes 2, so the offset is 0 or 1 and the shift is 0 or 2; the +1 for
			// star is added afterwards.
			int offset = Utils.Rand.Next(0, 2);//随机偏移0或1
			typeNumb = typeNumb + offset*2;//偏移为0时则不变, 为1时增加2
		}

        //获得五段路径
		var resource = GetDefaultSkinResource();
		if(star > 0)
		{
			typeNumb++;
			// Casting back to VoiceType and calling ToString gives the member name; a value with
			// no defined member gives its digits instead.
			path = string.Format(VoicePathFormat, resource.live2d, ((VoiceType)typeNumb).ToString());
		}
		else
		{
			path = string.Format(ChildVoicePathFormat, resource.live2d, ((VoiceType)typeNumb).ToString());
		}
        
		return AudioPlayer.PlayCV(path);
	}

    /// <summary>
    /// 得到角色声音路径
    /// </summary>
    public string GetRoleVoicePath(int star, VoiceType voiceType)
    {
        // Mirrors PlayRoleVoice step by step but returns the path instead of playing it. The walk
        // type still gets its random shift, so two calls can return different paths.
        string path = null;
        int typeNumb = (int)voiceType;
        //走路语音 两句轮个
        if (voiceType == VoiceType.y_walk_h_01)
        {
            int offset = Utils.Rand.Next(0, 2);//随机偏移0或1
            typeNumb = typeNumb + offset * 2;//偏移为0时则不变, 为1时增加2
        }

        //获得五段路径
        var resource = GetDefaultSkinResource();
        if (star > 0)
        {
            typeNumb++;
            path = string.Format(VoicePathFormat, resource.live2d, ((VoiceType)typeNumb).ToString());
        }
        else
        {
            path = string.Format(ChildVoicePathFormat, resource.live2d, ((VoiceType)typeNumb).ToString());
        }

        return path;
    }

	/// <summary>
	/// 获取元素图标
	/// </summary>
	public SpriteInfo GetElementIcon()
	{
		return GameImageTool.GetElementIcon(this.element);
	}

	/// <summary>
	/// Indexed by element − 1, so element 1 maps to the first entry; GetElementText needs element
	/// between 1 and 5.
	/// </summary>
	static string[] ElementTexts = new string[]
	{
		"#$706b$#","#$98ce$#","#$6c34$#","#$5149$#","#$6697$#"
	};

	public string GetElementText()
	{
		return RoleConfig.ElementTexts[this.element - 1];
	}

	/// <summary>
	/// 获取稀有度图标
	/// </summary>
	public SpriteInfo GetRarityIcon()
	{
		return GameImageTool.GetRarityIcon(this.rarity);
	}

	/// <summary>
	/// 获取稀有度边框
	/// </summary>
	public SpriteInfo GetFrameBG()
	{
		// A rarity below 1 is clamped to frame 0; other values pass through unchanged.
		if (this.rarity < 1) 
		{
			return GameImageTool.GetFrameBG(0);	
		}
        return GameImageTool.GetFrameBG(this.rarity);
    }

	#region 成长设置界面
	public void SetSpine(Transform parent, Callback_Prefab cb = null)
    {
		// Both Spine helpers load the default skin's spine asset and spine_skin and request the
		// "idle" animation. They differ only in which SpineManager method receives the arguments.
		var resource = ConfigModel<ResourcesConfig>.Get(this.GetDefaultSkin().resource_id);
        SpineManager.SetSpineGraphic(parent, resource.spine, "idle", resource.spine_skin, true, cb);
    }

    public void SetSpineAnim(Transform parent, Callback_Prefab cb = null)
    {
		var resource = ConfigModel<ResourcesConfig>.Get(this.GetDefaultSkin().resource_id);
        SpineManager.SetSpineAnim(parent, resource.spine, "idle", resource.spine_skin, true, cb);
	}

	#endregion


    /// <summary>
    /// 得到有效角色数量 用于图鉴
    /// </summary>
    public static int GetValidCount()
    {
        // Counts every loaded role whose gallery_id is above 0; rows with 0 or a negative value
        // are left out of the gallery total.
        int count = 0;
        foreach (var config in ConfigModel<RoleConfig>.Datas.Values)
        {
            if (config.gallery_id > 0)
            {
                count++;
            }
        }
        return count;
    }
}
