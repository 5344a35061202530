using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using CardGame.Battle;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The battle as the player sees it: the battle screen while it runs, its option dialog, and how it ends (the
// quest's finish request, the result view on a win, the lose screen on a loss, back to the map).
public class BattleScreenTests
{
    private readonly ITestOutputHelper _out;
    public BattleScreenTests(ITestOutputHelper output) { _out = output; }

    // The rows of BattleTests, added to the game's tables, and the result view's level tables.
    private static void Tables(Game game)
    {
        Rows(game, "game_config", row => { row["TrumpPower"] = new JArray(10, 5); row["battle_unit_entry_time"] = 1000; });
        Rows(game, "battle", null, "{\"wave_id\":1,\"battle_id\":101,\"enemy_ids\":[1],\"bg\":\"bg1\",\"bgm\":\"\",\"exit_text\":90000001}");
        // a copy of the game's first event (map 1001, explore point 100101) that leads to battle 101
        var first = JArray.Parse(File.ReadAllText(TablePath(game, "map_event")))[0];
        first["event_id"] = 5001; first["event_name"] = "Forest"; first["battle_id"] = 101;
        Rows(game, "map_event", null, first.ToString());
        Rows(game, "role", null, "{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"element\":1,\"skin_default\":1001,\"SkillIds\":[]}",
            "{\"role_id\":1002,\"role_name\":\"Brio\",\"rarity\":2,\"element\":2,\"skin_default\":1002,\"SkillIds\":[]}");
        Rows(game, "enemy_info", null, "{\"enemy_info_id\":1001,\"enemy_name\":\"Aria\",\"element\":1,\"resource_id\":1,\"scale\":1}",
            "{\"enemy_info_id\":1002,\"enemy_name\":\"Brio\",\"element\":2,\"resource_id\":1,\"scale\":1}",
            "{\"enemy_info_id\":2001,\"enemy_name\":\"Slime\",\"element\":3,\"resource_id\":2,\"scale\":1}");
        Rows(game, "skin", null, "{\"skin_id\":1001,\"resource_id\":1}", "{\"skin_id\":1002,\"resource_id\":1}");
        Rows(game, "resources", null, "{\"res_id\":1,\"spine\":\"role1\",\"spine_skin\":\"default\",\"anim_id\":1}",
            "{\"res_id\":2,\"spine\":\"slime\",\"spine_skin\":\"default\",\"anim_id\":1}");
        Rows(game, "item", null, "{\"item_id\":9,\"item_name\":\"Gold\",\"rarity\":1}", "{\"item_id\":10,\"item_name\":\"Soul\",\"rarity\":1}",
            "{\"item_id\":301,\"item_name\":\"Herb\",\"rarity\":2}");
        Rows(game, "battle_anim", null, "{\"anim_id\":1,\"attack_range\":200,\"src_path\":\"attack1\",\"spine_anim\":\"attack\"}");
        Rows(game, "text", null, "{\"ID\":90000001,\"description\":\"Give up the fight?\"}");
        Rows(game, "role_sup", null, "{\"level_id\":10,\"exp\":100}", "{\"level_id\":11,\"exp\":200}");
        Rows(game, "user_lvup", null, "{\"level_id\":1,\"exp\":100}", "{\"level_id\":2,\"exp\":200}");
    }

    private static string TablePath(Game game, string table)
    {
        return Path.Combine(game.DataPath, "Resources", "Config", table + ".json");
    }

    // The game's table with rows added (and its first row changed by change, if given).
    private static void Rows(Game game, string table, Action<JToken> change, params string[] rows)
    {
        var all = JArray.Parse(File.ReadAllText(TablePath(game, table)));
        if (change != null) change(all[0]);
        foreach (string row in rows) all.Add(JObject.Parse(row));
        game.Table(table, all.ToString());
    }

    // The effect that the BattleView prefab's TrumpSkill loader loads: the trump's picture at faqi/Faqi.
    private static void TrumpEffect(BattleEffectView effects)
    {
        var effect = new GameObject("trump_skill");
        var faqi = new GameObject("faqi");
        faqi.transform.SetParent(effect.transform);
        var picture = new GameObject("Faqi");
        picture.AddComponent<SpriteRenderer>();
        picture.transform.SetParent(faqi.transform);
        effects.TrumpSkill.GetComponent<AssetBundleLoader>().Asset = effect;
    }

    // Logged in, into the quest's battle as BattleTests enters it, until the battle's screen stands.
    private static void Enter(Game game)
    {
        Tables(game);
        // a play session starts with fresh statics; the last test's session, torn down, left the resident
        // AppBootStrap (which runs the delayed calls and AVG.Action's number rolls) marked dead for good
        typeof(MonoSingleton<AppBootStrap>).GetField("mAlive", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .SetValue(null, true);
        QuestTests.Prefab();
        game.LogIn();
        QuestRequest.SetBattleEventId(5001);
        BattleHelper.Type = BattleHelper.BattleType.QuestBattle;
        QuestRequest.EventBattleStart(BattleHelper.JumpBattle);
        Assert.True(game.RunUntil(() => BattleScene.Instance != null && BattleECS.ECS.Screen != null), game.Log);
        BattleTests.Stage(BattleECS.ECS.Screen);
        BattleTests.Heads(BattleECS.ECS.UI);
        TrumpEffect(BattleECS.ECS.View.EffectView);
        // the BattleUIView prefab's switches call its handlers
        var ui = BattleECS.ECS.UI;
        ui.BtnSpeed.OnClick.AddListener(ui.OnSpeedClick);
        ui.BtnAuto.OnClick.AddListener(ui.OnAutoClick);
        ui.BtnPause.OnClick.AddListener(ui.OnPauseClick);
        PlayerLoop.realTime = false;
    }

    // Until the battle is decided and its end shows (the victory or the defeat over the field).
    private static void FightToTheEnd(Game game, Com_Winner.Status end, GameObject shown)
    {
        Assert.True(game.RunUntil(() => BattleECS.ECS.Winner.status == end && shown.activeSelf, 3000), game.Log);
    }

    private static int Finishes(Game game, string winner)
    {
        lock (game.Server.Requests)
            return game.Server.Requests.Count(r => r.Key == "Quest/QuestFinish" && r.Value.Contains("winner=" + winner));
    }

    private static void BackToTheMap(Game game)
    {
        PlayerLoop.realTime = true; // the fight is over: the answers on the way back come over the network
        Assert.True(game.RunUntil(() => game.Requested("Quest/Map"), 600), game.Log);
    }

    // Battle screen: the heads show the team, the time counts down, a hit lowers the bar of the one it hits.
    [Fact]
    public void TheBattleScreenShowsTheFightAsItRuns()
    {
        using (var game = new Game("battle-end"))
        {
            Enter(game);
            var ui = BattleECS.ECS.UI;
            BattleEntity aria = null;
            Assert.True(game.RunUntil(() => (aria = BattleECS.ECS.EntityManager.users.Values.FirstOrDefault(u => u.Info.name == "Aria")) != null
                && aria.UI.InfoUI != null && aria.UI.InfoUI.HpBar.Bar.fillAmount < 1f, 3000), game.Log);

            Assert.Equal("Aria", aria.UI.InfoUI.Name.text);
            Assert.Equal("Lv.10", aria.UI.InfoUI.Level.text);
            Assert.Equal((float)BattleECS.ECS.GetHp(aria) / aria.Unit.hp_max, aria.UI.InfoUI.HpBar.Bar.fillAmount, 3);
            Assert.Contains(ui.Heads, h => h.Name.text == "Brio");
            Assert.True(int.Parse(ui.TimeDown.text) < 90);
            Assert.False(BattleECS.ECS.View.EffectView.BattleVictory.activeSelf);
        }
    }

    // BattleOptionView: opened from the battle's option button it pauses the fight and names the explore point;
    // the speed switch and auto reach the game's options; closing it lets the fight go on.
    [Fact]
    public void TheOptionsPauseTheFightAndSetSpeedAndAuto()
    {
        using (var game = new Game("battle-end"))
        {
            Enter(game);
            var ui = BattleECS.ECS.UI;
            Assert.True(game.RunUntil(() => BattleECS.ECS.PublicStatus.status == Com_PublicStatus.Type.Wait, 600), game.Log);
            ui.BtnAuto.OnNormalClick();
            Assert.True(GameOption.BattleAuto);

            ui.OnOptionClick();
            Assert.True(game.RunUntil(() => game.View<BattleOptionView>() != null, 60), game.Log);
            game.RunUntil(() => false, 2);
            var options = game.View<BattleOptionView>();
            Assert.True(BattleECS.ECS.Paused);
            Assert.Equal("1-1", options.BattleNmae.text);
            // the option view's prefab: its speed toggle calls OnSpeedUp
            options.SpeedToggle.onValueChanged.AddListener(options.OnSpeedUp);
            Assert.Equal(GameOption.BattleSpeedLevel > 0, options.SpeedToggle.isOn);
            options.SpeedToggle.isOn = !options.SpeedToggle.isOn;
            Assert.Equal(options.SpeedToggle.isOn ? 1 : 0, GameOption.BattleSpeedLevel);

            options.OnCloseClick();
            Assert.False(BattleECS.ECS.Paused);
            FightToTheEnd(game, Com_Winner.Status.Win, BattleECS.ECS.View.EffectView.BattleVictory);
        }
    }

    // A won battle: the victory, then the quest's finish, the result with the server's rewards and the roles' exp,
    // and from it back to the map.
    [Fact]
    public void AWonBattleShowsTheResultAndLeadsBackToTheMap()
    {
        using (var game = new Game("battle-end"))
        {
            Enter(game);
            FightToTheEnd(game, Com_Winner.Status.Win, BattleECS.ECS.View.EffectView.BattleVictory);
            Assert.Equal(Com_Winner.Status.Win, BattleECS.ECS.Winner.status);

            // the BattleResultView prefab's list has a place for each of six roles, the first holding the cell
            var places = Resources.Load<GameObject>("Prefabs/View/BattleResultView").GetComponent<BattleResultView>().RoleCells;
            while (places.Count < 6) places.Add(null);

            BattleECS.ECS.View.OnSkipVictoryClick();
            Assert.True(game.RunUntil(() => game.View<BattleResultView>() != null, 300), game.Log);
            Assert.Equal(1, Finishes(game, "0"));
            var result = game.View<BattleResultView>();
            PlayerLoop.realTime = true; // its numbers roll on the wall clock (AVG.Action)
            game.RunUntil(() => false, 2);
            // the view's animation calls its PlayUserExp when the page has come in (an animation event)
            result.gameObject.SendMessage("PlayUserExp");
            var cells = result.RoleCells.Where(c => c != null).ToList();
            Assert.Equal(2, cells.Count);
            Assert.All(cells, c => Assert.Equal("10", c.Level.text));
            Assert.True(game.RunUntil(() => cells.All(c => c.Played), 600), game.Log);
            Assert.Equal(60, UserModel<RoleModel, RoleConfig>.Get("1001").exp);
            // the numbers roll up on the wall clock, a frame or so behind the game's time
            game.RunUntil(() => cells.Select(c => c.ExpAdd.text).OrderBy(t => t).SequenceEqual(new[] { "+40", "+60" }), 60);
            Assert.Equal(new[] { "+40", "+60" }, cells.Select(c => c.ExpAdd.text).OrderBy(t => t));
            // its reward list: the rewards of the battle's begin answer
            Assert.Equal(2, result.OnCellCountGet(result.ItemTable));
            Assert.Contains(BattleECS.ECS.Reward.items, r => r.type == CRUnit.Type.gold && r.num == 100);
            Assert.Contains(BattleECS.ECS.Reward.items, r => r.type == CRUnit.Type.item && r.id == 301 && r.num == 2);

            result.OnQuitClick();
            BackToTheMap(game);
        }
    }

    // A lost battle: the defeat shows, its skip sends the loss and leads back to the map.
    [Fact]
    public void ALostBattleShowsTheDefeatAndLeadsBackToTheMap()
    {
        using (var game = new Game("battle-end-lost"))
        {
            Enter(game);
            FightToTheEnd(game, Com_Winner.Status.Lose, BattleECS.ECS.View.EffectView.BattleFaildEff);
            Assert.Equal(Com_Winner.Status.Lose, BattleECS.ECS.Winner.status);
            Assert.Equal("battle_lose", BattleECS.ECS.View.EffectView.BattleFaildEff.GetComponent<AssetBundleLoader>().Path);
            Assert.Equal(0, Finishes(game, "1"));

            BattleECS.ECS.View.OnSkipFaildClick();
            BackToTheMap(game);
            Assert.Equal(1, Finishes(game, "1"));
            Assert.Null(game.View<BattleResultView>());
        }
    }

    // Giving up asks first: cancelled, the fight goes on and nothing is sent; confirmed, the loss is sent once
    // and the battle leads back to the map.
    [Fact]
    public void GivingUpAsksFirstThenSendsTheLossOnce()
    {
        using (var game = new Game("battle-end"))
        {
            Enter(game);
            Assert.True(game.RunUntil(() => BattleECS.ECS.PublicStatus.status == Com_PublicStatus.Type.Wait, 1500), game.Log);
            BattleECS.ECS.UI.OnOptionClick();
            Assert.True(game.RunUntil(() => game.View<BattleOptionView>() != null, 60), game.Log);
            game.RunUntil(() => false, 2);

            game.View<BattleOptionView>().OnExitBattleClick();
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null, 60), game.Log);
            Assert.Equal("Give up the fight?", game.View<AlertView>().MsgText.text);
            game.View<AlertView>().OnClickCancel();
            game.RunUntil(() => false, 30);
            Assert.False(game.Requested("Quest/QuestFinish"));
            Assert.Equal(Com_Winner.Status.Battling, BattleECS.ECS.Winner.status);

            game.View<BattleOptionView>().OnExitBattleClick();
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null, 60), game.Log);
            game.View<AlertView>().OnClickOk();
            BackToTheMap(game);
            Assert.Equal(1, Finishes(game, "1"));
            Assert.Equal(0, Finishes(game, "0"));
        }
    }

    // The quest's end is sent once, however often the victory is tapped.
    [Fact]
    public void TheEndIsSentOnceForManyTaps()
    {
        using (var game = new Game("battle-end"))
        {
            Enter(game);
            FightToTheEnd(game, Com_Winner.Status.Win, BattleECS.ECS.View.EffectView.BattleVictory);
            var places = Resources.Load<GameObject>("Prefabs/View/BattleResultView").GetComponent<BattleResultView>().RoleCells;
            while (places.Count < 6) places.Add(null);
            BattleECS.ECS.View.OnSkipVictoryClick();
            BattleECS.ECS.View.OnSkipVictoryClick();
            Assert.True(game.RunUntil(() => game.View<BattleResultView>() != null, 300), game.Log);
            BattleECS.ECS.View.OnSkipVictoryClick();
            game.RunUntil(() => false, 30);
            Assert.Equal(1, Finishes(game, "0"));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleResultView>());
        }
    }

    // BattleStatisicView: from the result's statistics button, a cell for each role tells the damage it dealt, took
    // and healed (recorded as each hit lands), its bars measured against the most any role did.
    [Fact]
    public void TheResultsStatisticsShowWhatEachRoleDidInTheFight()
    {
        using (var game = new Game("battle-end"))
        {
            Enter(game);
            FightToTheEnd(game, Com_Winner.Status.Win, BattleECS.ECS.View.EffectView.BattleVictory);
            var places = Resources.Load<GameObject>("Prefabs/View/BattleResultView").GetComponent<BattleResultView>().RoleCells;
            while (places.Count < 6) places.Add(null);
            // the BattleStatisicView prefab: a place for each of four roles, a cell's three bars and numbers
            var view = Resources.Load<GameObject>("Prefabs/View/BattleStatisicView").GetComponent<BattleStatisicView>();
            var cell = view.Cells[0];
            view.Cells = new BattleStatisicCell[4];
            view.Cells[0] = cell;
            cell.bars = Enumerable.Range(0, 3).Select(i => Part<RectTransform>(cell, "Bar" + i)).ToArray();
            cell.texts = Enumerable.Range(0, 3).Select(i => Part<VELDEBEXText>(cell, "Value" + i)).ToArray();

            BattleECS.ECS.View.OnSkipVictoryClick();
            Assert.True(game.RunUntil(() => game.View<BattleResultView>() != null, 300), game.Log);
            Assert.True(game.View<BattleResultView>().VELDEBEXStatisticsButton.gameObject.activeSelf);
            game.View<BattleResultView>().OnBattleStatisticsClick();
            Assert.True(game.RunUntil(() => game.View<BattleStatisicView>() != null, 60), game.Log);
            game.RunUntil(() => false, 2);

            var users = BattleECS.ECS.EntityManager.users.Values.ToList();
            var cells = game.View<BattleStatisicView>().Cells.Where(c => c != null).ToList();
            Assert.Equal(2, cells.Count);
            BattleEntity slime = BattleECS.ECS.EntityManager.enemys[0].Values.First();
            Assert.Equal(slime.Statistics.hurt, users.Sum(u => u.Statistics.attack));
            int top = users.Max(u => u.Statistics.attack);
            Assert.True(top > 0);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(users[i].Statistics.attack.ToString(), cells[i].texts[0].text);
                Assert.Equal(users[i].Statistics.hurt.ToString(), cells[i].texts[1].text);
                Assert.Equal("0", cells[i].texts[2].text);
                Assert.Equal(400f * users[i].Statistics.attack / top + 6, cells[i].bars[0].sizeDelta.x, 2);
            }
        }
    }

    private static T Part<T>(Component owner, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(owner.transform);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
