using System;
using System.Collections.Generic;
using System.Linq;
using CardGame.Battle;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The battle: the quest's begin request answers the battle, BattleECS.BattleJson sets it up, BattleScene runs it
// until one side wins.
public class BattleTests
{
    private readonly ITestOutputHelper _out;
    public BattleTests(ITestOutputHelper output) { _out = output; }

    internal static void Tables(Game game)
    {
        game.Table("game_config", "[{\"url_id\":1,\"TrumpPower\":[10,5],\"battle_unit_entry_time\":1000}]");
        game.Table("battle", "[{\"wave_id\":1,\"battle_id\":101,\"enemy_ids\":[1],\"bg\":\"bg1\",\"bgm\":\"\"}]");
        game.Table("map_event", "[{\"event_id\":5001,\"event_name\":\"Forest\",\"map_id\":1,\"event_type\":1,\"battle_id\":101}]");
        game.Table("role", "[{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"element\":1,\"skin_default\":1001},"
            + "{\"role_id\":1002,\"role_name\":\"Brio\",\"rarity\":2,\"element\":2,\"skin_default\":1002}]");
        game.Table("enemy_info", "[{\"enemy_info_id\":1001,\"enemy_name\":\"Aria\",\"element\":1,\"resource_id\":1,\"scale\":1},"
            + "{\"enemy_info_id\":1002,\"enemy_name\":\"Brio\",\"element\":2,\"resource_id\":1,\"scale\":1},"
            + "{\"enemy_info_id\":2001,\"enemy_name\":\"Slime\",\"element\":3,\"resource_id\":2,\"scale\":1,\"BossCenter\":[]}]");
        game.Table("skin", "[{\"skin_id\":1001,\"resource_id\":1},{\"skin_id\":1002,\"resource_id\":1}]");
        game.Table("resources", "[{\"res_id\":1,\"spine\":\"role1\",\"spine_skin\":\"default\",\"anim_id\":1},"
            + "{\"res_id\":2,\"spine\":\"slime\",\"spine_skin\":\"default\",\"anim_id\":1}]");
        game.Table("item", "[{\"item_id\":9,\"item_name\":\"Gold\",\"rarity\":1}]");
        game.Table("battle_anim", "[{\"anim_id\":1,\"attack_range\":200,\"src_path\":\"attack1\",\"spine_anim\":\"attack\"}]");
    }

    // The stand points that the BattleScreen prefab holds (prefabs are not written): four a side, team * 4 + place.
    internal static void Stage(BattleScreen screen)
    {
        screen.Positions = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            var point = new GameObject("Pos" + i).transform;
            point.SetParent(screen.transform);
            point.localPosition = new Vector3(i < 4 ? -100 - 60 * i : 100 + 60 * (i - 4), -40 * (i % 4), 0);
            screen.Positions[i] = point;
        }
    }

    // The four heads of the team that the BattleUIView prefab holds.
    internal static void Heads(BattleUIView ui)
    {
        while (ui.Heads.Count < 4) ui.Heads.Add(UnityEngine.Object.Instantiate(ui.Heads[0], ui.Heads[0].transform.parent));
    }

    private BattleECS Fight(Game game, int maxFrames)
    {
        Tables(game);
        ConfigLoader.LoadFromJson(false);
        ViewPath.Init();
        Request.SetURL(game.Server.Url);
        QuestRequest.SetBattleEventId(5001);
        BattleHelper.Type = BattleHelper.BattleType.QuestBattle;
        QuestRequest.EventBattleStart(BattleHelper.JumpBattle);
        Assert.True(game.RunUntil(() => BattleScene.Instance != null && BattleECS.ECS.Screen != null));
        Stage(BattleECS.ECS.Screen);
        Heads(BattleECS.ECS.UI);
        PlayerLoop.realTime = false;
        bool done = game.RunUntil(() => BattleECS.ECS != null && BattleECS.ECS.Winner.status >= Com_Winner.Status.Win, maxFrames);
        foreach (var line in UnityEngine.Debug.lines) _out.WriteLine(line);
        Assert.True(done);
        return BattleECS.ECS;
    }

    [Fact]
    public void ASmallTeamBeatsOneWeakEnemy()
    {
        using (var game = new Game("battle"))
        {
            var ecs = Fight(game, 3000);
            Assert.Equal(Com_Winner.Status.Win, ecs.Winner.status);
            Assert.True(game.Requested("Quest/QuestBegin"));
            foreach (var role in ecs.EntityManager.users.Values)
            {
                Assert.NotEqual(Com_Status.Action.Death, role.Status.action);
            }
            foreach (var enemy in ecs.EntityManager.GetEnemys().Values)
            {
                Assert.Equal(Com_Status.Action.Death, enemy.Status.action);
                Assert.Equal(0, ecs.GetHp(enemy));
            }
        }
    }

    [Fact]
    public void AnOverwhelmingEnemyBeatsTheTeam()
    {
        using (var game = new Game("battle-lost"))
        {
            var ecs = Fight(game, 3000);
            Assert.Equal(Com_Winner.Status.Lose, ecs.Winner.status);
            Assert.All(ecs.EntityManager.users.Values, role => Assert.Equal(Com_Status.Action.Death, role.Status.action));
            Assert.True(ecs.Stage.battleTimeDown > 0);
        }
    }

    // Element restraint: fire beats grass, water is beaten by grass, light is neither; the normal attack of a
    // unit takes its element, and its target is the nearest living foe.
    [Fact]
    public void DamageFollowsElementRestraintAndHitsTheNearestFoe()
    {
        using (var game = new Game("battle"))
        {
            var ecs = Fight(game, 3000);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            BattleEntity slime = ecs.EntityManager.enemys[0].Values.First();
            slime.Status.action = Com_Status.Action.Wait; // the beaten slime stands again for the rules
            var target = new List<BattleEntity> { slime };

            var fire = ecs.Damage.CreateDamage(aria, target, 1f, 0, 1).targets[slime];
            var water = ecs.Damage.CreateDamage(aria, target, 1f, 0, 2).targets[slime];
            var light = ecs.Damage.CreateDamage(aria, target, 1f, 0, 4).targets[slime];

            Assert.Equal(Com_DamageData.DamageUnit.ElementRestraint.ToRestraint, fire.restraint);
            Assert.Equal(Com_DamageData.DamageUnit.ElementRestraint.BeRestraint, water.restraint);
            Assert.Equal(Com_DamageData.DamageUnit.ElementRestraint.Normal, light.restraint);
            Assert.True(fire.value > light.value && light.value > water.value);

            Assert.Equal(slime, ecs.Position.FindNear(0));
            Assert.Equal(1, aria.Info.element);
            Assert.Equal(Com_DamageData.DamageUnit.ElementRestraint.ToRestraint, ecs.Damage.CreateAttackDamage(aria).targets[slime].restraint);
        }
    }

    // Aria's skill (the begin answer's skill_ids): every second attack she strikes all foes and raises her own
    // attack by 500 for two seconds (skill_effect 4101, on herself: actor_effect_range "self").
    private static void SkillTables(Game game)
    {
        game.Table("skill", "[{\"skill_id\":3101,\"skill_type\":2,\"skill_name\":\"Blaze\",\"element\":1,\"activity\":\"attack_times:2\","
            + "\"target_range\":\"all:1\",\"effect\":1,\"skill_base\":0,\"skill_rate\":2000,\"TargetSkillEffect\":[],"
            + "\"actor_effect_range\":\"self\",\"ActorSkillEffect\":[4101],\"power\":0,\"resource_id\":0,\"anime_id\":1,\"Opencondition\":[]}]");
        game.Table("skill_effect", "[{\"buff_id\":4101,\"buff_name\":\"Fury\",\"description\":\"\",\"AfterEffectCondition\":[],\"type\":2,"
            + "\"is_boss_resist\":0,\"relieve_enabled\":1,\"is_overlying\":0,\"PropertyRate\":[{\"name\":\"attack\",\"value\":500}],"
            + "\"interval\":0,\"duration\":2000,\"priority\":0,\"resource_id\":0,\"buff_anim\":\"\",\"buffeffect_add\":\"\","
            + "\"buffeffect_running\":\"\",\"buff_effect_remove\":\"\",\"anime_player\":0,\"anime_target\":0,\"buffeffect_trigger\":\"\"},"
            + "{\"buff_id\":4102,\"buff_name\":\"Rage\",\"description\":\"\",\"AfterEffectCondition\":[],\"type\":2,"
            + "\"is_boss_resist\":0,\"relieve_enabled\":1,\"is_overlying\":1,\"PropertyRate\":[{\"name\":\"attack\",\"value\":100}],"
            + "\"interval\":0,\"duration\":2000,\"priority\":0,\"resource_id\":0,\"buff_anim\":\"\",\"buffeffect_add\":\"\","
            + "\"buffeffect_running\":\"\",\"buff_effect_remove\":\"\",\"anime_player\":0,\"anime_target\":0,\"buffeffect_trigger\":\"\"}]");
    }

    // The battle started as in Fight, without waiting for its end.
    private static BattleECS StartFight(Game game)
    {
        Tables(game);
        SkillTables(game);
        ConfigLoader.LoadFromJson(false);
        ViewPath.Init();
        Request.SetURL(game.Server.Url);
        QuestRequest.SetBattleEventId(5001);
        BattleHelper.Type = BattleHelper.BattleType.QuestBattle;
        QuestRequest.EventBattleStart(BattleHelper.JumpBattle);
        Assert.True(game.RunUntil(() => BattleScene.Instance != null && BattleECS.ECS.Screen != null), game.Log);
        Stage(BattleECS.ECS.Screen);
        Heads(BattleECS.ECS.UI);
        PlayerLoop.realTime = false;
        return BattleECS.ECS;
    }

    private static bool HasFury(BattleEntity entity)
    {
        return entity.Buffs.Any(b => b.buff_id == 4101);
    }

    [Fact]
    public void ARoleSkillGoesOffAndItsBuffWearsOffAfterItsDuration()
    {
        using (var game = new Game("battle-skill"))
        {
            var ecs = StartFight(game);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            BattleEntity slime = ecs.EntityManager.enemys[0].Values.First();
            Com_Skill blaze = aria.Skills[Com_SkillTrigger.SkillActivityType.attack_times].Single();
            Assert.Equal(2, blaze.trigger.value);

            Assert.True(game.RunUntil(() => HasFury(aria), 3000), game.Log);
            Assert.Contains(UnityEngine.Debug.lines, l => l.Contains("技能3101"));
            Assert.True(aria.SkillTriggerValue.attackCount >= 2);
            Assert.Equal(800, ecs.GetParam(aria, BuffType.attack));
            Assert.True(ecs.GetHp(slime) < 6000);

            // game time (Time.deltaTime: the battle speed option scales it)
            float lasted = 0f;
            Assert.True(game.RunUntil(() => { lasted += Time.deltaTime; return !HasFury(aria); }, 3000), game.Log);
            Assert.InRange(lasted, 1.9f, 2.5f);
            Assert.Equal(300, ecs.GetParam(aria, BuffType.attack));

            Assert.True(game.RunUntil(() => ecs.Winner.status >= Com_Winner.Status.Win, 3000), game.Log);
            Assert.Equal(Com_Winner.Status.Win, ecs.Winner.status);
        }
    }

    // A skill's buffs as OnActionEnd puts them on: a buff that does not stack (Fury) replaces the one the unit has,
    // so its attack is raised once; one that stacks (Rage) adds up; a fallen unit takes none.
    [Fact]
    public void ABuffThatDoesNotStackReplacesTheOldOneAndAFallenUnitTakesNone()
    {
        using (var game = new Game("battle-skill"))
        {
            var ecs = StartFight(game);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            BattleEntity brio = ecs.EntityManager.users.Values.First(u => u.Info.name == "Brio");
            var fury = ConfigModel<SkillEffectConfig>.Get(4101);
            var rage = ConfigModel<SkillEffectConfig>.Get(4102);
            Action<BattleEntity, SkillEffectConfig> put = (target, cfg) =>
            {
                var damage = new Com_DamageData();
                damage.buffs[target] = new List<SkillEffectConfig> { cfg };
                ecs.Buff.AddBuff(aria, damage);
            };

            put(aria, fury);
            put(aria, fury);
            Assert.Single(aria.Buffs, b => b.buff_id == 4101);
            Assert.Equal(800, ecs.GetParam(aria, BuffType.attack));

            put(aria, rage);
            put(aria, rage);
            Assert.Equal(2, aria.Buffs.Count(b => b.buff_id == 4102));
            Assert.Equal(1000, ecs.GetParam(aria, BuffType.attack));

            brio.Status.action = Com_Status.Action.Death;
            put(brio, fury);
            Assert.Empty(brio.Buffs);
            Assert.Equal(250, ecs.GetParam(brio, BuffType.attack));
        }
    }

    // A buff of the given property on the unit, as a skill puts it on.
    private static void Put(BattleECS ecs, BattleEntity unit, BuffType property, int value, int interval, int duration)
    {
        var damage = new Com_DamageData();
        damage.buffs[unit] = new List<SkillEffectConfig> { new SkillEffectConfig { buff_id = 4103, type = 2, is_overlying = 1, interval = interval,
            duration = duration, buff_anim = "", PropertyRate = new Operation { new OperationUnit { name = property, value = value } } } };
        ecs.Buff.AddBuff(unit, damage);
    }

    // A buff that ticks (an interval) raises its stat once, not at each tick, and gives it back when it wears off.
    [Fact]
    public void ATickingBuffRaisesItsStatOnceAndGivesItBack()
    {
        using (var game = new Game("battle-skill"))
        {
            var ecs = StartFight(game);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            int defense = ecs.GetParam(aria, BuffType.defense);
            Put(ecs, aria, BuffType.defense, 100, 500, 2000);

            Assert.True(game.RunUntil(() => aria.Buffs.Any(b => b.buff_id == 4103 && b.time > 1f), 3000), game.Log);
            Assert.Equal(defense + 100, ecs.GetParam(aria, BuffType.defense));
            Assert.True(game.RunUntil(() => !aria.Buffs.Any(b => b.buff_id == 4103), 3000), game.Log);
            Assert.Equal(defense, ecs.GetParam(aria, BuffType.defense));
        }
    }

    // Life steal heals the attacker by its share of the damage, not the foe that takes the damage.
    [Fact]
    public void LifeStealHealsTheAttacker()
    {
        using (var game = new Game("battle-skill"))
        {
            var ecs = StartFight(game);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            BattleEntity slime = ecs.EntityManager.enemys[0].Values.First();
            Assert.True(game.RunUntil(() => aria.Spine.Unit != null && slime.Spine.Unit != null, 3000), game.Log);
            Put(ecs, aria, BuffType.suck, 500, 0, 10000);
            aria.Unit.values[BuffType.hp] = aria.Unit.hp_max / 2;
            slime.Unit.values[BuffType.hp] = slime.Unit.hp_max / 2;

            Assert.Equal(100, ecs.Buff.CalculateDamage(aria, slime, 100));
            Assert.Equal(aria.Unit.hp_max / 2 + 50, ecs.GetHp(aria));
            Assert.Equal(slime.Unit.hp_max / 2, ecs.GetHp(slime));
        }
    }

    // The team's trump card (begin answer's trumps: Sword, skill Storm with power 30) and the skills that go off by
    // other triggers: the slime's Ooze (hit_times:3), Brio's sub-skill Cheer (+100 attack to the team from the start).
    private static void TrumpTables(Game game)
    {
        game.Table("skill", "[{\"skill_id\":3201,\"skill_type\":1,\"skill_name\":\"Storm\",\"element\":1,\"activity\":\"\",\"target_range\":\"all:1\","
            + "\"effect\":1,\"skill_base\":1000,\"skill_rate\":1000,\"TargetSkillEffect\":[],\"actor_effect_range\":\"all:0\",\"ActorSkillEffect\":[4102],"
            + "\"power\":30,\"resource_id\":0,\"anime_id\":2,\"Opencondition\":[]},"
            + "{\"skill_id\":3103,\"skill_type\":2,\"skill_name\":\"Ooze\",\"element\":3,\"activity\":\"hit_times:3\",\"target_range\":\"all:1\","
            + "\"effect\":1,\"skill_base\":0,\"skill_rate\":1000,\"TargetSkillEffect\":[],\"actor_effect_range\":\"\",\"ActorSkillEffect\":[],"
            + "\"power\":0,\"resource_id\":0,\"anime_id\":1,\"Opencondition\":[]}]");
        game.Table("sub_skill", "[{\"sub_skill_id\":5101,\"skill_type\":5,\"name\":\"Cheer\",\"remark\":\"\",\"target_range\":\"all:0\",\"description\":\"\","
            + "\"isbattle\":0,\"PropertyRate\":[{\"name\":\"attack\",\"value\":100}],\"Condition\":[],\"Opencondition\":[],\"resource_id\":0}]");
        game.Table("battle_anim", "[{\"anim_id\":1,\"attack_range\":200,\"src_path\":\"attack1\",\"spine_anim\":\"attack\"},"
            + "{\"anim_id\":2,\"attack_range\":0,\"src_path\":\"trump1\",\"spine_anim\":\"skill\",\"cut_in\":1}]");
    }

    // The fight of tests/data/battle-trump; the BattleUIView prefab's trump head carries its TrumpUnit and BattleTrumpUI.
    // the trump's power spent and the fight waiting for it, the player presses the trump
    private static void PressTrumpWhenCharged(Game game, BattleECS ecs)
    {
        BattleEntity trump = ecs.EntityManager.trumps[0];
        Assert.True(game.RunUntil(() => ecs.GetHp(trump) <= 0 && ecs.PublicStatus.status == Com_PublicStatus.Type.Wait, 3000), game.Log);
        ecs.UI.Trumps[0].GetComponent<BattleTrumpUI>().OnTeamSkillClick();
    }

    private static BattleECS StartTrumpFight(Game game)
    {
        Tables(game);
        SkillTables(game);
        TrumpTables(game);
        ConfigLoader.LoadFromJson(false);
        ViewPath.Init();
        Request.SetURL(game.Server.Url);
        TrumpParts();
        QuestRequest.SetBattleEventId(5001);
        BattleHelper.Type = BattleHelper.BattleType.QuestBattle;
        QuestRequest.EventBattleStart(BattleHelper.JumpBattle);
        Assert.True(game.RunUntil(() => BattleScene.Instance != null && BattleECS.ECS.Screen != null), game.Log);
        Stage(BattleECS.ECS.Screen);
        Heads(BattleECS.ECS.UI);
        PlayerLoop.realTime = false;
        return BattleECS.ECS;
    }

    // What the prefabs hold for a trump: its head in BattleUIView carries TrumpUnit and BattleTrumpUI (mask, button),
    // BattleView's trump effect the card's picture at faqi/Faqi, BattleEffectTrans's skill name its sprite.
    private static void TrumpParts()
    {
        Fresh("Prefabs/View/BattleView", "Prefabs/Battle/View/CutIn", "Prefabs/Battle/Unit/BattleUnit", "Prefabs/Battle/View/BattleEffectTrans");
        var view = Resources.Load<GameObject>("Prefabs/View/BattleView").GetComponent<BattleView>();
        var head = view.UIView.Trumps[0].gameObject;
        head.AddComponent<TrumpUnit>();
        var trumpUI = head.AddComponent<BattleTrumpUI>();
        trumpUI.TrumpMask = Child(head, "Mask").AddComponent<UIImage>();
        trumpUI.Btn = Child(head, "Btn").AddComponent<UnityEngine.UI.Button>();
        var effect = new GameObject("trump_skill"); // an asset: the battle scene's load leaves it
        UnityEngine.Object.DontDestroyOnLoad(effect);
        Child(Child(effect, "faqi"), "Faqi").AddComponent<SpriteRenderer>();
        view.EffectView.TrumpSkill.GetComponent<AssetBundleLoader>().Asset = effect;
        Resources.Load<GameObject>("Prefabs/Battle/View/BattleEffectTrans").GetComponent<BattleEffectTrans>().SkillNameRoot.AddComponent<SpriteRenderer>();
        var cutIn = Resources.Load<GameObject>("Prefabs/Battle/View/CutIn").GetComponent<BattleCutIn>();
        cutIn.Elements = Enumerable.Range(1, 5).Select(i => Child(cutIn.gameObject, "Element" + i)).ToArray();
        var tips = Resources.Load<GameObject>("Prefabs/Battle/Unit/BattleUnit").GetComponent<BattleUnit>().SkillNameTips;
        tips.gameObject.AddComponent<Animator>();
        var name = Child(tips.gameObject, "Name");
        name.AddComponent<TextMesh>();
        name.transform.SetSiblingIndex(0);
    }

    // Loaded prefabs stay loaded from test to test: these are built anew, without an earlier test's parts.
    private static void Fresh(params string[] paths)
    {
        foreach (string path in paths) UnityEngine.Object.DestroyImmediate(Resources.Load<GameObject>(path));
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // The trump's power (its hp, from 30) drops by TrumpPower[0] = 10 as each of the team's actions ends; at 0 its
    // button lets it go: Storm cuts in with the card's picture, strikes every foe for 1000 + attack and gives the team
    // Rage, and the power is full again.
    [Fact]
    public void TheTrumpCardGoesOffWhenItsPowerIsSpentAndTheButtonIsPressed()
    {
        using (var game = new Game("battle-trump"))
        {
            var ecs = StartTrumpFight(game);
            BattleEntity trump = ecs.EntityManager.trumps[0];
            BattleTrumpUI button = ecs.UI.Trumps[0].GetComponent<BattleTrumpUI>();
            BattleEntity slime = ecs.EntityManager.enemys[0].Values.First();
            Assert.Equal(30, trump.Unit.hp_max);
            Assert.True(game.RunUntil(() => ecs.PublicStatus.status == Com_PublicStatus.Type.Wait, 1500), game.Log);

            // not yet charged: the button does nothing
            Assert.True(ecs.GetHp(trump) > 0);
            button.OnTeamSkillClick();
            Assert.False(trump.Skills[Com_SkillTrigger.SkillActivityType.none][0].IsWaitDone);
            Assert.False(button.Btn.interactable);

            Assert.True(game.RunUntil(() => ecs.GetHp(trump) <= 0, 3000), game.Log);
            Assert.True(button.Btn.interactable);
            Assert.Equal(0f, button.TrumpMask.fillAmount);
            game.RunUntil(() => ecs.PublicStatus.status == Com_PublicStatus.Type.Wait, 600);
            int before = ecs.GetHp(slime);
            button.OnTeamSkillClick();
            Assert.Equal(30, ecs.GetHp(trump));
            Assert.False(button.Btn.interactable);

            Assert.True(game.RunUntil(() => ecs.PublicStatus.status == Com_PublicStatus.Type.Cutin, 60), game.Log);
            Assert.True(ecs.View.EffectView.TrumpSkill.activeSelf);
            Assert.Equal("Storm", ecs.EffectTrans.SkillName.text);
            Assert.True(game.RunUntil(() => ecs.EntityManager.users.Values.All(u => u.Buffs.Any(b => b.buff_id == 4102)), 1500), game.Log);
            Assert.True(before - ecs.GetHp(slime) >= 1000, before + " -> " + ecs.GetHp(slime));
            Assert.True(game.RunUntil(() => ecs.PublicStatus.status == Com_PublicStatus.Type.Wait, 600), game.Log);
        }
    }

    // Brio's sub-skill Cheer is on the whole team from the start, for good (Aria: 300 + the trump's 50 + 100); the
    // slime's Ooze (hit_times:3) goes off once it has been hit three times and strikes every role.
    [Fact]
    public void ASubSkillHoldsFromTheStartAndAHitCountSkillGoesOffAfterItsHits()
    {
        using (var game = new Game("battle-trump"))
        {
            var ecs = StartTrumpFight(game);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            BattleEntity slime = ecs.EntityManager.enemys[0].Values.First();
            Assert.All(ecs.EntityManager.users.Values, u => Assert.Single(u.Buffs, b => b.buff_id == 5101 && b.issubskill && b.infiniteTime));
            Assert.Equal(450, ecs.GetParam(aria, BuffType.attack));
            Assert.Empty(slime.Buffs);

            Com_Skill ooze = slime.Skills[Com_SkillTrigger.SkillActivityType.hit_times].Single();
            Assert.Equal(3, ooze.trigger.value);
            int hits = 0;
            Assert.True(game.RunUntil(() => { hits = Math.Max(hits, slime.SkillTriggerValue.hitCount); return UnityEngine.Debug.lines.Any(l => l.Contains("技能3103")); }, 3000), game.Log);
            Assert.Equal(3, hits);
            Assert.True(slime.SkillTriggerValue.hitCount < 3);
            Assert.True(game.RunUntil(() => ecs.EntityManager.users.Values.All(u => ecs.GetHp(u) < u.Unit.hp_max), 600), game.Log);
            Assert.Equal(450, ecs.GetParam(aria, BuffType.attack));
        }
    }

    // The trump's effect (Effects/trump1) as its prefab holds it: a ShakeTool on it, a glow that grows (EffectTweenScale)
    // drawn after the field (EffectRenderQueue), a ring that slides (TransTool). When the trump goes off they play
    // over the frames after the cut-in: the cut-in camera shakes, the glow grows to twice its size in a second, the
    // ring reaches its end in a second.
    [Fact]
    public void TheTrumpsEffectPlaysOverFramesWhenItGoesOff()
    {
        using (var game = new Game("battle-trump"))
        {
            Fresh("Effects/trump1");
            var fx = Resources.Load<GameObject>("Effects/trump1"); // its parts given here, dropped at the end
            var shake = fx.AddComponent<ShakeTool>();
            shake.Duration = 0.5f;
            shake.Width = 20;
            var glow = Child(fx, "glow");
            var grow = glow.AddComponent<EffectTweenScale>();
            grow.offset = Vector3.one;
            grow.animCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            glow.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            glow.AddComponent<EffectRenderQueue>().RenderQueue = 3100;
            var slide = Child(fx, "ring").AddComponent<TransTool>();
            slide.IsTranslate = true;
            slide.EndPosition = new Vector3(100f, 0f, 0f);

            var ecs = StartTrumpFight(game);
            PressTrumpWhenCharged(game, ecs);
            Func<Transform> effect = () => ecs.CutIn.transform.Cast<Transform>().FirstOrDefault(t => t.name == "trump1" && t.gameObject.activeInHierarchy);
            Assert.True(game.RunUntil(() => effect() != null, 600), game.Log);

            Anim.Shake camera = null;
            Assert.True(game.RunUntil(() => (camera = ecs.CutIn.Camera.GetComponent<Anim.Shake>()) != null, 2), game.Log);
            Assert.Equal(new Vector2(20, 10), camera.Wave);
            Transform played = effect();
            Transform glowing = played.Find("glow"), ring = played.Find("ring");
            Assert.Equal(3100, glowing.GetComponent<MeshRenderer>().material.renderQueue);
            float time = 0f;
            game.RunUntil(() => (time += Time.deltaTime) >= 0.5f, 120);
            Assert.InRange(glowing.localScale.x, 1.3f, 1.7f);
            Assert.InRange(ring.localPosition.x, 30f, 70f);
            game.RunUntil(() => (time += Time.deltaTime) >= 1.2f, 120);
            Assert.Equal(2f, glowing.localScale.x, 2);
            Assert.Equal(100f, ring.localPosition.x, 2);
            UnityEngine.Object.DestroyImmediate(fx);
        }
    }

    // The effect's flying item (EffectActionFlyItem) leaves from where its TargetConfig puts it and follows its
    // MovePath to the foe it hits in the flight's time, and is gone.
    [Fact]
    public void AFlyingItemFollowsItsPathToTheFoe()
    {
        using (var game = new Game("battle-trump"))
        {
            Fresh("Effects/trump1");
            var fx = Resources.Load<GameObject>("Effects/trump1");
            var fly = fx.AddComponent<EffectActionFlyItem>();
            fly.特效 = Resources.Load<GameObject>("Effects/arrow");
            fly.生成坐标配置.坐标偏移 = new Vector3(-300f, 0f, 0f);
            fly.终点配置.坐标类型 = TargetConfig.TargetType.目标方原点;
            var ecs = StartTrumpFight(game);
            BattleEntity slime = ecs.EntityManager.enemys[0].Values.First();
            PressTrumpWhenCharged(game, ecs);
            Transform arrow = null;
            Assert.True(game.RunUntil(() => (arrow = ecs.CutIn.transform.Cast<Transform>().FirstOrDefault(t => t.name == "arrow")) != null, 900), game.Log);
            Assert.Equal(-300f, arrow.localPosition.x, 1);
            var path = arrow.GetComponent<MovePath>();
            Assert.Equal(0.5f, path.Duration);
            float time = 0f;
            game.RunUntil(() => (time += Time.deltaTime) >= 0.25f, 60);
            float halfway = arrow.localPosition.x, end = slime.Spine.Unit.transform.localPosition.x;
            Assert.InRange(halfway, Math.Min(-300f, end) + 1f, Math.Max(-300f, end) - 1f);
            Assert.True(game.RunUntil(() => arrow == null, 60), game.Log);
            UnityEngine.Object.DestroyImmediate(fx);
        }
    }

    // A unit's attack effect (Effects/attack1) as its prefab holds it: a spark that waits its delay (EffectDelay) and a
    // flash that goes after its time (EffectDelayedDeactive); each attack's effect plays them from its start.
    [Fact]
    public void AnAttacksEffectShowsItsDelayedPartsInTime()
    {
        using (var game = new Game("battle"))
        {
            Fresh("Effects/attack1");
            var fx = Resources.Load<GameObject>("Effects/attack1");
            Child(fx, "spark").AddComponent<EffectDelay>().delayTime = 0.3f;
            Child(fx, "flash").AddComponent<EffectDelayedDeactive>().delayTime = 0.3f;
            var ecs = StartFight(game);
            Transform effect = null;
            Assert.True(game.RunUntil(() => (effect = ecs.Screen.transform.Cast<Transform>().FirstOrDefault(t => t.name == "attack1")) != null, 3000), game.Log);
            GameObject spark = effect.Find("spark").gameObject, flash = effect.Find("flash").gameObject;
            float time = 0f;
            game.RunUntil(() => (time += Time.deltaTime) >= 0.15f, 60);
            Assert.False(spark.activeSelf);
            Assert.True(flash.activeSelf);
            game.RunUntil(() => (time += Time.deltaTime) >= 0.45f, 60);
            Assert.True(spark.activeSelf);
            Assert.False(flash.activeSelf);
            UnityEngine.Object.DestroyImmediate(fx);
        }
    }

    // The triggers a skill's activity names: hp_small_once_rate goes off once when the unit's hp falls to the rate (in
    // thousandths), first_death once in a battle when the first role falls, none (a trump's) only when set waiting;
    // a unit already in its skill starts none.
    [Fact]
    public void SkillTriggersGoOffAsTheirActivitySays()
    {
        using (var game = new Game("battle-skill"))
        {
            var ecs = StartFight(game);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            BattleEntity brio = ecs.EntityManager.users.Values.First(u => u.Info.name == "Brio");
            Func<string, Com_Skill> skill = activity => ecs.Skill.Create(new SkillConfig { skill_id = 3900, skill_name = "Test", activity = activity,
                target_range = "all:1", effect = 1, skill_rate = 1000, TargetSkillEffect = new List<int>(), ActorSkillEffect = new List<int>(), anime_id = 1 });
            Func<BattleEntity, Com_Skill, bool> check = (unit, s) => ecs.SkillTrigger.CheckSkill(unit, s, s.trigger.type);

            Com_Skill low = skill("hp_small_once_rate:500");
            Assert.Equal(Com_SkillTrigger.SkillActivityType.hp_small_once_rate, low.trigger.type);
            Assert.False(check(aria, low));
            aria.Unit.values[BuffType.hp] = aria.Unit.hp_max / 2;
            aria.Status.action = Com_Status.Action.Skill;
            Assert.False(check(aria, low));
            aria.Status.action = Com_Status.Action.Wait;
            Assert.True(check(aria, low));
            Assert.True(low.IsWaitDone);
            low.IsWaitDone = false;
            aria.Unit.values[BuffType.hp] = 1;
            Assert.False(check(aria, low));

            Com_Skill grief = skill("first_death"), grief2 = skill("first_death");
            Assert.False(check(aria, grief));
            brio.Status.action = Com_Status.Action.Death;
            Assert.True(check(aria, grief));
            Assert.False(check(aria, grief2));

            Com_Skill trump = skill("");
            Assert.Equal(Com_SkillTrigger.SkillActivityType.none, trump.trigger.type);
            Assert.False(check(aria, trump));
            trump.IsWaitDone = true;
            Assert.True(check(aria, trump));
        }
    }

    // A target range of two filters on the other side ("all:1;all:1"): both take the foes, none of the caster's team;
    // a sorted filter after another ("self;hp_smallest:1:1") sorts and cuts only its own picks.
    [Fact]
    public void EachFilterOfATargetRangeTakesTheSideItNames()
    {
        using (var game = new Game("battle-skill"))
        {
            var ecs = StartFight(game);
            BattleEntity aria = ecs.EntityManager.users.Values.First(u => u.Info.name == "Aria");
            var targets = new List<BattleEntity>();
            ecs.Target.Get(aria, ecs.Target.Create("all:1;all:1"), aria.Team.team, targets, BuffType.none);
            Assert.NotEmpty(targets);
            Assert.DoesNotContain(targets, t => ecs.EntityManager.users.ContainsValue(t));

            targets.Clear();
            ecs.Target.Get(aria, ecs.Target.Create("self;hp_smallest:1:1"), aria.Team.team, targets, BuffType.none);
            Assert.Equal(2, targets.Count);
            Assert.Same(aria, targets[0]);
        }
    }
}
