/*
 * Reloads 79 configuration tables. For each table it calls Reset, then calls LoadFromFile with the
 * table's file name, and it offers three ways to run that same list. LoadFromJson runs every pair
 * in order on the calling thread. LoadFromJsonThread splits the list into four groups of 20, 20,
 * 20 and 19 tables and starts one new thread per group without waiting for any of them.
 * LoadFromJsonAsync is an iterator that runs the pairs with async false and yields whenever more
 * than 10 ms have passed. All three first set the shared static ConfigCount to 79, and all three
 * lists name the same tables in the same order, so adding or removing a table means editing every
 * list and that count together.
 */
using System;
using System.Collections;

/// <summary>
/// Has only static members. The table list exists in three copies that are kept in step by hand:
/// one plain sequence, four thread group methods, and one time-sliced iterator.
/// </summary>
public class ConfigLoader
{
	/// <summary>
	/// 现在配置一共有多少个，如果配置加载表有变化，这个总数需要手动调整
	/// </summary>
	public static int ConfigCount = 79;
	/// <summary>
	/// Loads every table one after another on the calling thread and returns only when the last
	/// LoadFromFile call has returned. The async flag is passed unchanged to each LoadFromFile
	/// call, so it can affect how each call works but not the order of the calls. An exception from
	/// any table stops the method at that point: earlier tables are already reloaded, the failing
	/// table has already been Reset, and later tables are not touched and keep whatever they held.
	/// </summary>
	public static void LoadFromJson(bool async = true)
	{
		// ConfigCount is set back to 79 on every call. That is exactly the number of LoadFromFile
		// calls below (20 + 20 + 20 + 19, matching the four thread groups). The same literal also
		// appears in LoadFromJsonThread and LoadFromJsonAsync, so all three must change when a
		// table is added or removed.
		ConfigCount = 79;
		// Each table is a pair of calls: Reset first, then LoadFromFile with the table's file
		// name. Keeping a table's Reset directly before its own load means that, in this sequence,
		// a table is cleared only just before it is filled again rather than all tables being
		// cleared up front.
		ConfigModel<ActivityBannerConfig>.Reset();
		ConfigModel<ActivityBannerConfig>.LoadFromFile("activity_banner", async);
		ConfigModel<ActivityIconConfig>.Reset();
		ConfigModel<ActivityIconConfig>.LoadFromFile("activity_icon", async);
		ConfigModel<ActivityTaskConfig>.Reset();
		ConfigModel<ActivityTaskConfig>.LoadFromFile("activity_task", async);
		// BattleConfig calls Reset through its own type name instead of ConfigModel<BattleConfig>,
		// and so do fourteen other tables in this list. When editing, keep each table's existing
		// form so the same Reset member is still reached for that type.
		BattleConfig.Reset();
		ConfigModel<BattleConfig>.LoadFromFile("battle", async);
		ConfigModel<BattleAnimConfig>.Reset();
		ConfigModel<BattleAnimConfig>.LoadFromFile("battle_anim", async);
		ConfigModel<BattleAnimnewConfig>.Reset();
		ConfigModel<BattleAnimnewConfig>.LoadFromFile("battle_animnew", async);
		ConfigModel<BattleEffectGroupConfig>.Reset();
		ConfigModel<BattleEffectGroupConfig>.LoadFromFile("battle_effect_group", async);
		ConfigModel<BattleTalkConfig>.Reset();
		ConfigModel<BattleTalkConfig>.LoadFromFile("battle_talk", async);
		ConfigModel<BossEventConfig>.Reset();
		ConfigModel<BossEventConfig>.LoadFromFile("boss_event", async);
		ConfigModel<BossEventRewardConfig>.Reset();
		ConfigModel<BossEventRewardConfig>.LoadFromFile("boss_event_reward", async);
		ConfigModel<BuildingConfig>.Reset();
		ConfigModel<BuildingConfig>.LoadFromFile("building", async);
		BuildingLvupConfig.Reset();
		ConfigModel<BuildingLvupConfig>.LoadFromFile("building_lvup", async);
		ConfigModel<BusinessNumberConfig>.Reset();
		ConfigModel<BusinessNumberConfig>.LoadFromFile("business_number", async);
		CombineConfig.Reset();
		ConfigModel<CombineConfig>.LoadFromFile("combine", async);
		ConditionConfig.Reset();
		ConfigModel<ConditionConfig>.LoadFromFile("condition", async);
		ConfigModel<DialogConfig>.Reset();
		ConfigModel<DialogConfig>.LoadFromFile("dialog", async);
		ConfigModel<EmoteConfig>.Reset();
		ConfigModel<EmoteConfig>.LoadFromFile("emote", async);
		ConfigModel<EmoteGroupConfig>.Reset();
		ConfigModel<EmoteGroupConfig>.LoadFromFile("emote_group", async);
		ConfigModel<EnemyConfig>.Reset();
		ConfigModel<EnemyConfig>.LoadFromFile("enemy", async);
		EnemyInfoConfig.Reset();
		ConfigModel<EnemyInfoConfig>.LoadFromFile("enemy_info", async);
		// From gacha_action down to memory_pool is the same run of 20 tables that
		// LoadFromJsonThread1 loads. The block boundaries in this list line up with the four group
		// methods, which makes it easier to see which group a new table belongs in.
		ConfigModel<GachaActionConfig>.Reset();
		ConfigModel<GachaActionConfig>.LoadFromFile("gacha_action", async);
		ConfigModel<GachaGroupConfig>.Reset();
		ConfigModel<GachaGroupConfig>.LoadFromFile("gacha_group", async);
		ConfigModel<GachaPoolConfig>.Reset();
		ConfigModel<GachaPoolConfig>.LoadFromFile("gacha_pool", async);
		ConfigModel<GachaProbConfig>.Reset();
		ConfigModel<GachaProbConfig>.LoadFromFile("gacha_prob", async);
		ConfigModel<GameConfigConfig>.Reset();
		ConfigModel<GameConfigConfig>.LoadFromFile("game_config", async);
		ConfigModel<GuideConfig>.Reset();
		ConfigModel<GuideConfig>.LoadFromFile("guide", async);
		ConfigModel<GuideTalkConfig>.Reset();
		ConfigModel<GuideTalkConfig>.LoadFromFile("guide_talk", async);
		ConfigModel<InitialDataConfig>.Reset();
		ConfigModel<InitialDataConfig>.LoadFromFile("initial_data", async);
		ConfigModel<ItemConfig>.Reset();
		ConfigModel<ItemConfig>.LoadFromFile("item", async);
		ConfigModel<LoadingtipsConfig>.Reset();
		ConfigModel<LoadingtipsConfig>.LoadFromFile("loadingtips", async);
		ConfigModel<LoginBonusConfig>.Reset();
		ConfigModel<LoginBonusConfig>.LoadFromFile("login_bonus", async);
		ConfigModel<LoginBonusListConfig>.Reset();
		ConfigModel<LoginBonusListConfig>.LoadFromFile("login_bonus_list", async);
		ConfigModel<MailConfig>.Reset();
		ConfigModel<MailConfig>.LoadFromFile("mail", async);
		ConfigModel<MapConfig>.Reset();
		ConfigModel<MapConfig>.LoadFromFile("map", async);
		ConfigModel<MapEncounterConfig>.Reset();
		ConfigModel<MapEncounterConfig>.LoadFromFile("map_encounter", async);
		ConfigModel<MapEventConfig>.Reset();
		ConfigModel<MapEventConfig>.LoadFromFile("map_event", async);
		ConfigModel<MapExploreConfig>.Reset();
		ConfigModel<MapExploreConfig>.LoadFromFile("map_explore", async);
		MemoryConfig.Reset();
		ConfigModel<MemoryConfig>.LoadFromFile("memory", async);
		ConfigModel<MemoryGroupConfig>.Reset();
		ConfigModel<MemoryGroupConfig>.LoadFromFile("memory_group", async);
		ConfigModel<MemoryPoolConfig>.Reset();
		ConfigModel<MemoryPoolConfig>.LoadFromFile("memory_pool", async);
		// From multiple_boss down to store_item_android is the third group, the 20 tables that
		// LoadFromJsonThread2 loads.
		ConfigModel<MultipleBossConfig>.Reset();
		ConfigModel<MultipleBossConfig>.LoadFromFile("multiple_boss", async);
		ConfigModel<MysteryStoreConfig>.Reset();
		ConfigModel<MysteryStoreConfig>.LoadFromFile("mystery_store", async);
		ConfigModel<NpcConfig>.Reset();
		ConfigModel<NpcConfig>.LoadFromFile("npc", async);
		OpenModuleConfig.Reset();
		ConfigModel<OpenModuleConfig>.LoadFromFile("open_module", async);
		RecipeConfig.Reset();
		ConfigModel<RecipeConfig>.LoadFromFile("recipe", async);
		ConfigModel<ResourcesConfig>.Reset();
		ConfigModel<ResourcesConfig>.LoadFromFile("resources", async);
		ConfigModel<RoleConfig>.Reset();
		ConfigModel<RoleConfig>.LoadFromFile("role", async);
		RoleBupConfig.Reset();
		ConfigModel<RoleBupConfig>.LoadFromFile("role_bup", async);
		ConfigModel<RoleCharaGalleryConfig>.Reset();
		ConfigModel<RoleCharaGalleryConfig>.LoadFromFile("role_chara_gallery", async);
		RoleEupConfig.Reset();
		ConfigModel<RoleEupConfig>.LoadFromFile("role_eup", async);
		ConfigModel<RoleOffsetTalkConfig>.Reset();
		ConfigModel<RoleOffsetTalkConfig>.LoadFromFile("role_offset_talk", async);
		ConfigModel<RoleSupConfig>.Reset();
		ConfigModel<RoleSupConfig>.LoadFromFile("role_sup", async);
		ConfigModel<RuleConfig>.Reset();
		ConfigModel<RuleConfig>.LoadFromFile("rule", async);
		ConfigModel<SkillConfig>.Reset();
		ConfigModel<SkillConfig>.LoadFromFile("skill", async);
		ConfigModel<SkillEffectConfig>.Reset();
		ConfigModel<SkillEffectConfig>.LoadFromFile("skill_effect", async);
		ConfigModel<SkinConfig>.Reset();
		ConfigModel<SkinConfig>.LoadFromFile("skin", async);
		ConfigModel<SortstringConfig>.Reset();
		ConfigModel<SortstringConfig>.LoadFromFile("sortstring", async);
		ConfigModel<StoreConfig>.Reset();
		ConfigModel<StoreConfig>.LoadFromFile("store", async);
		ConfigModel<StoreEventConfig>.Reset();
		ConfigModel<StoreEventConfig>.LoadFromFile("store_event", async);
		ConfigModel<StoreItemAndroidConfig>.Reset();
		ConfigModel<StoreItemAndroidConfig>.LoadFromFile("store_item_android", async);
		// From store_item_android_bili down to voice is the fourth group, the 19 tables that
		// LoadFromJsonThread3 loads.
		ConfigModel<StoreItemAndroidBiliConfig>.Reset();
		ConfigModel<StoreItemAndroidBiliConfig>.LoadFromFile("store_item_android_bili", async);
		ConfigModel<StoreItemIosConfig>.Reset();
		ConfigModel<StoreItemIosConfig>.LoadFromFile("store_item_ios", async);
		ConfigModel<StoreItemPcConfig>.Reset();
		ConfigModel<StoreItemPcConfig>.LoadFromFile("store_item_pc", async);
		ConfigModel<StoreTabConfig>.Reset();
		ConfigModel<StoreTabConfig>.LoadFromFile("store_tab", async);
		ConfigModel<StoryConfig>.Reset();
		ConfigModel<StoryConfig>.LoadFromFile("story", async);
		StoryTownConfig.Reset();
		ConfigModel<StoryTownConfig>.LoadFromFile("story_town", async);
		SubSkillConfig.Reset();
		ConfigModel<SubSkillConfig>.LoadFromFile("sub_skill", async);
		ConfigModel<TaskConfig>.Reset();
		ConfigModel<TaskConfig>.LoadFromFile("task", async);
		ConfigModel<TextConfig>.Reset();
		ConfigModel<TextConfig>.LoadFromFile("text", async);
		ConfigModel<TownBuildMaskConfig>.Reset();
		ConfigModel<TownBuildMaskConfig>.LoadFromFile("town_build_mask", async);
		ConfigModel<TownLvupConfig>.Reset();
		ConfigModel<TownLvupConfig>.LoadFromFile("town_lvup", async);
		ConfigModel<TownTalkConfig>.Reset();
		ConfigModel<TownTalkConfig>.LoadFromFile("town_talk", async);
		ConfigModel<TrumpConfig>.Reset();
		ConfigModel<TrumpConfig>.LoadFromFile("trump", async);
		ConfigModel<TrumpBupConfig>.Reset();
		ConfigModel<TrumpBupConfig>.LoadFromFile("trump_bup", async);
		UimoduleConfig.Reset();
		ConfigModel<UimoduleConfig>.LoadFromFile("uimodule", async);
		UimodulecheckConfig.Reset();
		ConfigModel<UimodulecheckConfig>.LoadFromFile("uimodulecheck", async);
		ConfigModel<UrlConfig>.Reset();
		ConfigModel<UrlConfig>.LoadFromFile("url", async);
		ConfigModel<UserLvupConfig>.Reset();
		ConfigModel<UserLvupConfig>.LoadFromFile("user_lvup", async);
		// Voice is the last table in all three lists. A table added after it must also be added at
		// the end of LoadFromJsonThread3 and at the end of LoadFromJsonAsync, with a time check
		// before it, and ConfigCount must be raised in all three places.
		VoiceConfig.Reset();
		ConfigModel<VoiceConfig>.LoadFromFile("voice", async);
	}
	/// <summary>
	/// Starts four background threads, one per group method, and returns as soon as they are
	/// started. Nothing here waits for them, so when this method returns the tables may still be
	/// loading or not yet started. Within one group, tables load in list order. Across groups there
	/// is no order, so two or more groups can be inside Reset or LoadFromFile at the same time.
	/// </summary>
	public static void LoadFromJsonThread(bool async = true)
	{
		// ConfigCount is written on the calling thread before any worker thread is created, so it
		// already reads 79 when the first group begins.
		ConfigCount = 79;
		// Each thread wraps its group in try/catch. An error in one group is therefore caught on
		// that group's own thread, and the other three threads keep running their own lists.
		new System.Threading.Thread(() =>
		{
			try
			{
				LoadFromJsonThread0(async);
			}
			catch (Exception e)
			{
				// The exception is not logged on the worker thread. It is handed to
				// AddDelayTickCall on the AppBootStrap singleton as a callback that captures e,
				// and Utils.LogError runs later when that callback is invoked. Only the tables in
				// this group that come after the failing one are skipped.
				MonoSingleton<AppBootStrap>.Instance.AddDelayTickCall(() =>
				{
					Utils.LogError(e);
				});
			};
		}).Start();
		// Second thread, running gacha_action through memory_pool (20 tables), with the same
		// catch-and-forward handling as the first.
		new System.Threading.Thread(() =>
		{
			try
			{
				LoadFromJsonThread1(async);
			}
			catch (Exception e)
			{
				MonoSingleton<AppBootStrap>.Instance.AddDelayTickCall(() =>
				{
					Utils.LogError(e);
				});
			};
		}).Start();
		// Third thread, running multiple_boss through store_item_android (20 tables), with the
		// same catch-and-forward handling.
		new System.Threading.Thread(() =>
		{
			try
			{
				LoadFromJsonThread2(async);
			}
			catch (Exception e)
			{
				MonoSingleton<AppBootStrap>.Instance.AddDelayTickCall(() =>
				{
					Utils.LogError(e);
				});
			};
		}).Start();
		// Fourth thread, running store_item_android_bili through voice (19 tables), with the same
		// catch-and-forward handling.
		new System.Threading.Thread(() =>
		{
			try
			{
				LoadFromJsonThread3(async);
			}
			catch (Exception e)
			{
				MonoSingleton<AppBootStrap>.Instance.AddDelayTickCall(() =>
				{
					Utils.LogError(e);
				});
			};
		}).Start();
	}
	/// <summary>
	/// First group: 20 tables from activity_banner to enemy_info, in the same order as the start of
	/// LoadFromJson. It runs on a worker thread created by LoadFromJsonThread. The default value of
	/// true for async only matters for a call that omits the argument, because LoadFromJsonThread
	/// always passes its own value through.
	/// </summary>
	static void LoadFromJsonThread0(bool async = true)
	{
		ConfigModel<ActivityBannerConfig>.Reset();
		ConfigModel<ActivityBannerConfig>.LoadFromFile("activity_banner", async);
		ConfigModel<ActivityIconConfig>.Reset();
		ConfigModel<ActivityIconConfig>.LoadFromFile("activity_icon", async);
		ConfigModel<ActivityTaskConfig>.Reset();
		ConfigModel<ActivityTaskConfig>.LoadFromFile("activity_task", async);
		// BattleConfig keeps the same type-name Reset form here that it uses in the other two
		// lists.
		BattleConfig.Reset();
		ConfigModel<BattleConfig>.LoadFromFile("battle", async);
		ConfigModel<BattleAnimConfig>.Reset();
		ConfigModel<BattleAnimConfig>.LoadFromFile("battle_anim", async);
		ConfigModel<BattleAnimnewConfig>.Reset();
		ConfigModel<BattleAnimnewConfig>.LoadFromFile("battle_animnew", async);
		ConfigModel<BattleEffectGroupConfig>.Reset();
		ConfigModel<BattleEffectGroupConfig>.LoadFromFile("battle_effect_group", async);
		ConfigModel<BattleTalkConfig>.Reset();
		ConfigModel<BattleTalkConfig>.LoadFromFile("battle_talk", async);
		ConfigModel<BossEventConfig>.Reset();
		ConfigModel<BossEventConfig>.LoadFromFile("boss_event", async);
		ConfigModel<BossEventRewardConfig>.Reset();
		ConfigModel<BossEventRewardConfig>.LoadFromFile("boss_event_reward", async);
		ConfigModel<BuildingConfig>.Reset();
		ConfigModel<BuildingConfig>.LoadFromFile("building", async);
		BuildingLvupConfig.Reset();
		ConfigModel<BuildingLvupConfig>.LoadFromFile("building_lvup", async);
		ConfigModel<BusinessNumberConfig>.Reset();
		ConfigModel<BusinessNumberConfig>.LoadFromFile("business_number", async);
		CombineConfig.Reset();
		ConfigModel<CombineConfig>.LoadFromFile("combine", async);
		ConditionConfig.Reset();
		ConfigModel<ConditionConfig>.LoadFromFile("condition", async);
		ConfigModel<DialogConfig>.Reset();
		ConfigModel<DialogConfig>.LoadFromFile("dialog", async);
		ConfigModel<EmoteConfig>.Reset();
		ConfigModel<EmoteConfig>.LoadFromFile("emote", async);
		ConfigModel<EmoteGroupConfig>.Reset();
		ConfigModel<EmoteGroupConfig>.LoadFromFile("emote_group", async);
		ConfigModel<EnemyConfig>.Reset();
		ConfigModel<EnemyConfig>.LoadFromFile("enemy", async);
		// Enemy_info ends this group as its 20th table. If a table is moved to another group, it
		// must be removed here as well as added there, or it will be loaded twice, possibly at the
		// same time on two threads.
		EnemyInfoConfig.Reset();
		ConfigModel<EnemyInfoConfig>.LoadFromFile("enemy_info", async);
	}
	/// <summary>
	/// Second group: 20 tables from gacha_action to memory_pool, run on their own worker thread in
	/// this fixed order.
	/// </summary>
	static void LoadFromJsonThread1(bool async = true)
	{
		ConfigModel<GachaActionConfig>.Reset();
		ConfigModel<GachaActionConfig>.LoadFromFile("gacha_action", async);
		ConfigModel<GachaGroupConfig>.Reset();
		ConfigModel<GachaGroupConfig>.LoadFromFile("gacha_group", async);
		ConfigModel<GachaPoolConfig>.Reset();
		ConfigModel<GachaPoolConfig>.LoadFromFile("gacha_pool", async);
		ConfigModel<GachaProbConfig>.Reset();
		ConfigModel<GachaProbConfig>.LoadFromFile("gacha_prob", async);
		ConfigModel<GameConfigConfig>.Reset();
		ConfigModel<GameConfigConfig>.LoadFromFile("game_config", async);
		ConfigModel<GuideConfig>.Reset();
		ConfigModel<GuideConfig>.LoadFromFile("guide", async);
		ConfigModel<GuideTalkConfig>.Reset();
		ConfigModel<GuideTalkConfig>.LoadFromFile("guide_talk", async);
		ConfigModel<InitialDataConfig>.Reset();
		ConfigModel<InitialDataConfig>.LoadFromFile("initial_data", async);
		ConfigModel<ItemConfig>.Reset();
		ConfigModel<ItemConfig>.LoadFromFile("item", async);
		ConfigModel<LoadingtipsConfig>.Reset();
		ConfigModel<LoadingtipsConfig>.LoadFromFile("loadingtips", async);
		ConfigModel<LoginBonusConfig>.Reset();
		ConfigModel<LoginBonusConfig>.LoadFromFile("login_bonus", async);
		ConfigModel<LoginBonusListConfig>.Reset();
		ConfigModel<LoginBonusListConfig>.LoadFromFile("login_bonus_list", async);
		ConfigModel<MailConfig>.Reset();
		ConfigModel<MailConfig>.LoadFromFile("mail", async);
		ConfigModel<MapConfig>.Reset();
		ConfigModel<MapConfig>.LoadFromFile("map", async);
		ConfigModel<MapEncounterConfig>.Reset();
		ConfigModel<MapEncounterConfig>.LoadFromFile("map_encounter", async);
		ConfigModel<MapEventConfig>.Reset();
		ConfigModel<MapEventConfig>.LoadFromFile("map_event", async);
		ConfigModel<MapExploreConfig>.Reset();
		ConfigModel<MapExploreConfig>.LoadFromFile("map_explore", async);
		// MemoryConfig keeps the same type-name Reset form here that it uses in LoadFromJson.
		MemoryConfig.Reset();
		ConfigModel<MemoryConfig>.LoadFromFile("memory", async);
		ConfigModel<MemoryGroupConfig>.Reset();
		ConfigModel<MemoryGroupConfig>.LoadFromFile("memory_group", async);
		ConfigModel<MemoryPoolConfig>.Reset();
		ConfigModel<MemoryPoolConfig>.LoadFromFile("memory_pool", async);
	}
	/// <summary>
	/// Third group: 20 tables from multiple_boss to store_item_android, run on their own worker
	/// thread in this fixed order.
	/// </summary>
	static void LoadFromJsonThread2(bool async = true)
	{
		ConfigModel<MultipleBossConfig>.Reset();
		ConfigModel<MultipleBossConfig>.LoadFromFile("multiple_boss", async);
		ConfigModel<MysteryStoreConfig>.Reset();
		ConfigModel<MysteryStoreConfig>.LoadFromFile("mystery_store", async);
		ConfigModel<NpcConfig>.Reset();
		ConfigModel<NpcConfig>.LoadFromFile("npc", async);
		OpenModuleConfig.Reset();
		ConfigModel<OpenModuleConfig>.LoadFromFile("open_module", async);
		RecipeConfig.Reset();
		ConfigModel<RecipeConfig>.LoadFromFile("recipe", async);
		ConfigModel<ResourcesConfig>.Reset();
		ConfigModel<ResourcesConfig>.LoadFromFile("resources", async);
		ConfigModel<RoleConfig>.Reset();
		ConfigModel<RoleConfig>.LoadFromFile("role", async);
		RoleBupConfig.Reset();
		ConfigModel<RoleBupConfig>.LoadFromFile("role_bup", async);
		ConfigModel<RoleCharaGalleryConfig>.Reset();
		ConfigModel<RoleCharaGalleryConfig>.LoadFromFile("role_chara_gallery", async);
		RoleEupConfig.Reset();
		ConfigModel<RoleEupConfig>.LoadFromFile("role_eup", async);
		ConfigModel<RoleOffsetTalkConfig>.Reset();
		ConfigModel<RoleOffsetTalkConfig>.LoadFromFile("role_offset_talk", async);
		ConfigModel<RoleSupConfig>.Reset();
		ConfigModel<RoleSupConfig>.LoadFromFile("role_sup", async);
		ConfigModel<RuleConfig>.Reset();
		ConfigModel<RuleConfig>.LoadFromFile("rule", async);
		ConfigModel<SkillConfig>.Reset();
		ConfigModel<SkillConfig>.LoadFromFile("skill", async);
		ConfigModel<SkillEffectConfig>.Reset();
		ConfigModel<SkillEffectConfig>.LoadFromFile("skill_effect", async);
		ConfigModel<SkinConfig>.Reset();
		ConfigModel<SkinConfig>.LoadFromFile("skin", async);
		ConfigModel<SortstringConfig>.Reset();
		ConfigModel<SortstringConfig>.LoadFromFile("sortstring", async);
		ConfigModel<StoreConfig>.Reset();
		ConfigModel<StoreConfig>.LoadFromFile("store", async);
		ConfigModel<StoreEventConfig>.Reset();
		ConfigModel<StoreEventConfig>.LoadFromFile("store_event", async);
		// Store_item_android closes this group, while the other store_item tables open the fourth
		// group. The groups are cut by position in the list, 20 tables each, not by topic.
		ConfigModel<StoreItemAndroidConfig>.Reset();
		ConfigModel<StoreItemAndroidConfig>.LoadFromFile("store_item_android", async);
	}
	/// <summary>
	/// Fourth group: 19 tables from store_item_android_bili to voice. It has one fewer table than
	/// the others because 79 = 3 × 20 + 19.
	/// </summary>
	static void LoadFromJsonThread3(bool async = true)
	{
		ConfigModel<StoreItemAndroidBiliConfig>.Reset();
		ConfigModel<StoreItemAndroidBiliConfig>.LoadFromFile("store_item_android_bili", async);
		ConfigModel<StoreItemIosConfig>.Reset();
		ConfigModel<StoreItemIosConfig>.LoadFromFile("store_item_ios", async);
		ConfigModel<StoreItemPcConfig>.Reset();
		ConfigModel<StoreItemPcConfig>.LoadFromFile("store_item_pc", async);
		ConfigModel<StoreTabConfig>.Reset();
		ConfigModel<StoreTabConfig>.LoadFromFile("store_tab", async);
		ConfigModel<StoryConfig>.Reset();
		ConfigModel<StoryConfig>.LoadFromFile("story", async);
		StoryTownConfig.Reset();
		ConfigModel<StoryTownConfig>.LoadFromFile("story_town", async);
		SubSkillConfig.Reset();
		ConfigModel<SubSkillConfig>.LoadFromFile("sub_skill", async);
		ConfigModel<TaskConfig>.Reset();
		ConfigModel<TaskConfig>.LoadFromFile("task", async);
		ConfigModel<TextConfig>.Reset();
		ConfigModel<TextConfig>.LoadFromFile("text", async);
		ConfigModel<TownBuildMaskConfig>.Reset();
		ConfigModel<TownBuildMaskConfig>.LoadFromFile("town_build_mask", async);
		ConfigModel<TownLvupConfig>.Reset();
		ConfigModel<TownLvupConfig>.LoadFromFile("town_lvup", async);
		ConfigModel<TownTalkConfig>.Reset();
		ConfigModel<TownTalkConfig>.LoadFromFile("town_talk", async);
		ConfigModel<TrumpConfig>.Reset();
		ConfigModel<TrumpConfig>.LoadFromFile("trump", async);
		ConfigModel<TrumpBupConfig>.Reset();
		ConfigModel<TrumpBupConfig>.LoadFromFile("trump_bup", async);
		UimoduleConfig.Reset();
		ConfigModel<UimoduleConfig>.LoadFromFile("uimodule", async);
		UimodulecheckConfig.Reset();
		ConfigModel<UimodulecheckConfig>.LoadFromFile("uimodulecheck", async);
		ConfigModel<UrlConfig>.Reset();
		ConfigModel<UrlConfig>.LoadFromFile("url", async);
		ConfigModel<UserLvupConfig>.Reset();
		ConfigModel<UserLvupConfig>.LoadFromFile("user_lvup", async);
		// Voice is the final table of the last group, matching its place at the end of
		// LoadFromJson and LoadFromJsonAsync.
		VoiceConfig.Reset();
		ConfigModel<VoiceConfig>.LoadFromFile("voice", async);
	}
	/// <summary>
	/// Iterator version that loads all 79 tables on whatever thread steps it. It always passes
	/// async: false, and it yields null between tables once more than 100000 ticks have passed
	/// since the current time slice began; a DateTime tick is 100 ns, so that is 10 ms. Each
	/// MoveNext runs loads until the slice is used up or the list ends. The MoveNext that loads
	/// voice returns false. An exception from any table comes out of MoveNext and ends the
	/// iterator, leaving the later tables untouched.
	/// </summary>
	public static IEnumerator LoadFromJsonAsync()
	{
		// Because this is an iterator, none of its body runs when LoadFromJsonAsync is called.
		// ConfigCount is set only when the first MoveNext runs.
		ConfigCount = 79;
		// tick marks the start of the current time slice. DateTime.Now is wall-clock time, so a
		// backward clock change makes the difference negative and delays the next yield until it
		// again exceeds 100000 ticks.
		long tick = DateTime.Now.Ticks;
		// The check sits before each table, so a yield always comes after the previous table has
		// fully finished loading. A single table's load is never split across two steps.
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			// tick is taken again just before yielding, so the next 100000-tick budget is counted
			// from this point.
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		// Unlike the other two entry points, this method takes no async parameter and passes false
		// to every table.
		ConfigModel<ActivityBannerConfig>.Reset();
		ConfigModel<ActivityBannerConfig>.LoadFromFile("activity_banner", async: false);
		// Example: if each table takes 3 ms, the checks see 3, 6 and 9 ms and continue. After the
		// fourth table they see 12 ms (120000 ticks > 100000) and yield, so the iterator yields
		// once per four tables. A single table that takes 15 ms triggers a yield right after it
		// loads.
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<ActivityIconConfig>.Reset();
		ConfigModel<ActivityIconConfig>.LoadFromFile("activity_icon", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<ActivityTaskConfig>.Reset();
		ConfigModel<ActivityTaskConfig>.LoadFromFile("activity_task", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		// BattleConfig keeps the same type-name Reset form used in the other two lists.
		BattleConfig.Reset();
		ConfigModel<BattleConfig>.LoadFromFile("battle", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BattleAnimConfig>.Reset();
		ConfigModel<BattleAnimConfig>.LoadFromFile("battle_anim", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BattleAnimnewConfig>.Reset();
		ConfigModel<BattleAnimnewConfig>.LoadFromFile("battle_animnew", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BattleEffectGroupConfig>.Reset();
		ConfigModel<BattleEffectGroupConfig>.LoadFromFile("battle_effect_group", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BattleTalkConfig>.Reset();
		ConfigModel<BattleTalkConfig>.LoadFromFile("battle_talk", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BossEventConfig>.Reset();
		ConfigModel<BossEventConfig>.LoadFromFile("boss_event", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BossEventRewardConfig>.Reset();
		ConfigModel<BossEventRewardConfig>.LoadFromFile("boss_event_reward", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BuildingConfig>.Reset();
		ConfigModel<BuildingConfig>.LoadFromFile("building", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		BuildingLvupConfig.Reset();
		ConfigModel<BuildingLvupConfig>.LoadFromFile("building_lvup", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<BusinessNumberConfig>.Reset();
		ConfigModel<BusinessNumberConfig>.LoadFromFile("business_number", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		CombineConfig.Reset();
		ConfigModel<CombineConfig>.LoadFromFile("combine", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConditionConfig.Reset();
		ConfigModel<ConditionConfig>.LoadFromFile("condition", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<DialogConfig>.Reset();
		ConfigModel<DialogConfig>.LoadFromFile("dialog", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<EmoteConfig>.Reset();
		ConfigModel<EmoteConfig>.LoadFromFile("emote", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<EmoteGroupConfig>.Reset();
		ConfigModel<EmoteGroupConfig>.LoadFromFile("emote_group", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<EnemyConfig>.Reset();
		ConfigModel<EnemyConfig>.LoadFromFile("enemy", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		EnemyInfoConfig.Reset();
		ConfigModel<EnemyInfoConfig>.LoadFromFile("enemy_info", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		// The four-group split of the threaded version has no effect here. All 79 tables run in
		// one sequence, with a time check between every pair of tables.
		ConfigModel<GachaActionConfig>.Reset();
		ConfigModel<GachaActionConfig>.LoadFromFile("gacha_action", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<GachaGroupConfig>.Reset();
		ConfigModel<GachaGroupConfig>.LoadFromFile("gacha_group", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<GachaPoolConfig>.Reset();
		ConfigModel<GachaPoolConfig>.LoadFromFile("gacha_pool", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<GachaProbConfig>.Reset();
		ConfigModel<GachaProbConfig>.LoadFromFile("gacha_prob", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<GameConfigConfig>.Reset();
		ConfigModel<GameConfigConfig>.LoadFromFile("game_config", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<GuideConfig>.Reset();
		ConfigModel<GuideConfig>.LoadFromFile("guide", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<GuideTalkConfig>.Reset();
		ConfigModel<GuideTalkConfig>.LoadFromFile("guide_talk", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<InitialDataConfig>.Reset();
		ConfigModel<InitialDataConfig>.LoadFromFile("initial_data", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<ItemConfig>.Reset();
		ConfigModel<ItemConfig>.LoadFromFile("item", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<LoadingtipsConfig>.Reset();
		ConfigModel<LoadingtipsConfig>.LoadFromFile("loadingtips", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<LoginBonusConfig>.Reset();
		ConfigModel<LoginBonusConfig>.LoadFromFile("login_bonus", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<LoginBonusListConfig>.Reset();
		ConfigModel<LoginBonusListConfig>.LoadFromFile("login_bonus_list", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MailConfig>.Reset();
		ConfigModel<MailConfig>.LoadFromFile("mail", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MapConfig>.Reset();
		ConfigModel<MapConfig>.LoadFromFile("map", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MapEncounterConfig>.Reset();
		ConfigModel<MapEncounterConfig>.LoadFromFile("map_encounter", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MapEventConfig>.Reset();
		ConfigModel<MapEventConfig>.LoadFromFile("map_event", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MapExploreConfig>.Reset();
		ConfigModel<MapExploreConfig>.LoadFromFile("map_explore", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		MemoryConfig.Reset();
		ConfigModel<MemoryConfig>.LoadFromFile("memory", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MemoryGroupConfig>.Reset();
		ConfigModel<MemoryGroupConfig>.LoadFromFile("memory_group", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MemoryPoolConfig>.Reset();
		ConfigModel<MemoryPoolConfig>.LoadFromFile("memory_pool", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		// Multiple_boss follows memory_pool directly here, with only the usual time check between
		// them. Keep this order matching LoadFromJson when inserting a new table.
		ConfigModel<MultipleBossConfig>.Reset();
		ConfigModel<MultipleBossConfig>.LoadFromFile("multiple_boss", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<MysteryStoreConfig>.Reset();
		ConfigModel<MysteryStoreConfig>.LoadFromFile("mystery_store", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<NpcConfig>.Reset();
		ConfigModel<NpcConfig>.LoadFromFile("npc", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		OpenModuleConfig.Reset();
		ConfigModel<OpenModuleConfig>.LoadFromFile("open_module", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		RecipeConfig.Reset();
		ConfigModel<RecipeConfig>.LoadFromFile("recipe", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<ResourcesConfig>.Reset();
		ConfigModel<ResourcesConfig>.LoadFromFile("resources", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<RoleConfig>.Reset();
		ConfigModel<RoleConfig>.LoadFromFile("role", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		RoleBupConfig.Reset();
		ConfigModel<RoleBupConfig>.LoadFromFile("role_bup", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<RoleCharaGalleryConfig>.Reset();
		ConfigModel<RoleCharaGalleryConfig>.LoadFromFile("role_chara_gallery", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		RoleEupConfig.Reset();
		ConfigModel<RoleEupConfig>.LoadFromFile("role_eup", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<RoleOffsetTalkConfig>.Reset();
		ConfigModel<RoleOffsetTalkConfig>.LoadFromFile("role_offset_talk", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<RoleSupConfig>.Reset();
		ConfigModel<RoleSupConfig>.LoadFromFile("role_sup", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<RuleConfig>.Reset();
		ConfigModel<RuleConfig>.LoadFromFile("rule", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<SkillConfig>.Reset();
		ConfigModel<SkillConfig>.LoadFromFile("skill", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<SkillEffectConfig>.Reset();
		ConfigModel<SkillEffectConfig>.LoadFromFile("skill_effect", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<SkinConfig>.Reset();
		ConfigModel<SkinConfig>.LoadFromFile("skin", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<SortstringConfig>.Reset();
		ConfigModel<SortstringConfig>.LoadFromFile("sortstring", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<StoreConfig>.Reset();
		ConfigModel<StoreConfig>.LoadFromFile("store", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<StoreEventConfig>.Reset();
		ConfigModel<StoreEventConfig>.LoadFromFile("store_event", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<StoreItemAndroidConfig>.Reset();
		ConfigModel<StoreItemAndroidConfig>.LoadFromFile("store_item_android", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		// Store_item_android_bili follows store_item_android here, in the same order as
		// LoadFromJson. Each new table needs both its Reset/LoadFromFile pair and a time check in
		// front of it.
		ConfigModel<StoreItemAndroidBiliConfig>.Reset();
		ConfigModel<StoreItemAndroidBiliConfig>.LoadFromFile("store_item_android_bili", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<StoreItemIosConfig>.Reset();
		ConfigModel<StoreItemIosConfig>.LoadFromFile("store_item_ios", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<StoreItemPcConfig>.Reset();
		ConfigModel<StoreItemPcConfig>.LoadFromFile("store_item_pc", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<StoreTabConfig>.Reset();
		ConfigModel<StoreTabConfig>.LoadFromFile("store_tab", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<StoryConfig>.Reset();
		ConfigModel<StoryConfig>.LoadFromFile("story", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		StoryTownConfig.Reset();
		ConfigModel<StoryTownConfig>.LoadFromFile("story_town", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		SubSkillConfig.Reset();
		ConfigModel<SubSkillConfig>.LoadFromFile("sub_skill", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<TaskConfig>.Reset();
		ConfigModel<TaskConfig>.LoadFromFile("task", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<TextConfig>.Reset();
		ConfigModel<TextConfig>.LoadFromFile("text", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<TownBuildMaskConfig>.Reset();
		ConfigModel<TownBuildMaskConfig>.LoadFromFile("town_build_mask", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<TownLvupConfig>.Reset();
		ConfigModel<TownLvupConfig>.LoadFromFile("town_lvup", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<TownTalkConfig>.Reset();
		ConfigModel<TownTalkConfig>.LoadFromFile("town_talk", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<TrumpConfig>.Reset();
		ConfigModel<TrumpConfig>.LoadFromFile("trump", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<TrumpBupConfig>.Reset();
		ConfigModel<TrumpBupConfig>.LoadFromFile("trump_bup", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		UimoduleConfig.Reset();
		ConfigModel<UimoduleConfig>.LoadFromFile("uimodule", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		UimodulecheckConfig.Reset();
		ConfigModel<UimodulecheckConfig>.LoadFromFile("uimodulecheck", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<UrlConfig>.Reset();
		ConfigModel<UrlConfig>.LoadFromFile("url", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		ConfigModel<UserLvupConfig>.Reset();
		ConfigModel<UserLvupConfig>.LoadFromFile("user_lvup", async: false);
		if (System.DateTime.Now.Ticks - tick > 100000)
		{
			tick = DateTime.Now.Ticks;
			yield return null;
		}
		// Voice is last and has no time check after it. Once it loads the method ends, so the step
		// that loads voice is the one whose MoveNext returns false, and no trailing yield occurs.
		VoiceConfig.Reset();
		ConfigModel<VoiceConfig>.LoadFromFile("voice", async: false);
	}
}
