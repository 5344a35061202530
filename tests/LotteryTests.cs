using System.Linq;
using UnityEngine;
using Xunit;

// The gacha (LotterySelectView, LotteryMainView, a draw through LotteryScene to LotteryResultView) and the
// memory lottery (MemoryLotteryView, MemoryLotteryScene), opened from HomeView as the player opens them.
// The player (tests/data/lottery/User/IntoGame.json) has the helper role 1001, 400 faith and 10 tickets (item 20);
// the gacha tables are the game's (gacha_group, gacha_action, gacha_pool, gacha_prob).
public class LotteryTests
{
    /// <summary>
    /// The config tables the draws read, and only the rows the shown pools, answers and assertions
    /// name. They are set on the game before LogIn.
    /// </summary>
    private static void Tables(Game game)
    {
        game.Table("role", "[{\"role_id\":1001,\"role_name\":\"Aria\",\"rarity\":3,\"element\":1,\"skin_default\":1001,\"SkillIds\":[]}]");
        game.Table("skin", "[{\"skin_id\":1001,\"resource_id\":1}]");
        game.Table("resources", "[{\"res_id\":1,\"spine\":\"role1\",\"spine_skin\":\"default\",\"anim_id\":1,\"live2d\":\"role1\"}]");
        game.Table("trump", "[{\"trump_id\":3001,\"trump_name\":\"Star Blade\",\"rarity\":4,\"element\":1,\"gallery_id\":3001,\"skill_id\":1,\"resource_id\":1},"
            + "{\"trump_id\":3002,\"trump_name\":\"Moon Shield\",\"rarity\":2,\"element\":2,\"gallery_id\":3002,\"skill_id\":1,\"resource_id\":1}]");
        game.Table("trump_bup", "[]"); // the shipped break steps are for the shipped cards
        game.Table("memory", "[{\"memory_id\":5001,\"name\":\"First Snow\",\"rarity\":2,\"resource_id\":1,\"description\":\"A winter day\",\"Position\":[0,0]}]");
        game.Table("skill", "[{\"skill_id\":1,\"resource_id\":1}]");
        game.Table("item", "[{\"item_id\":8,\"item_name\":\"Faith\",\"rarity\":1},{\"item_id\":9,\"item_name\":\"Gold\",\"rarity\":1},"
            + "{\"item_id\":20,\"item_name\":\"Ticket\",\"rarity\":1}]");
        game.Table("user_lvup", "[{\"level_id\":1,\"exp\":100,\"max_ap\":100}]");
        game.Table("text", "[{\"ID\":10200027,\"description\":\"Not enough to draw\"},{\"ID\":10400001,\"description\":\"Odds\"},"
            + "{\"ID\":10400008,\"description\":\"Sun\"},{\"ID\":10400009,\"description\":\"Moon\"},{\"ID\":10400010,\"description\":\"Star\"},"
            + "{\"ID\":11700008,\"description\":\"Cards\"}]");
    }

    private Game LogIn(string data = "lottery")
    {
        var game = new Game(data);
        Tables(game);
        game.LogIn();
        // The first guide done, as user_base.guide_force tells a player past it: a draw's effect then goes back to
        // MainScene rather than on with the guide. (PlayerModel turns guide_force into an array before reading
        // its keys, so it reads none here: a gap of the guide's area.)
        UserModel<GuideModel, GuideConfig>.User.Results[1] = new GuideModel.GuideResult { GuideId = 100200, GuideType = 1, Finished = true };
        return game;
    }

    // HomeView's gacha button: LotterySelectView lists the pools of Lottery/List.
    private LotterySelectView OpenSelect(Game game)
    {
        game.View<HomeView>().OnClickZhaoHuan();
        var select = game.View<LotterySelectView>();
        Assert.NotNull(select);
        // This is the select view's list as its prefab holds it: LotterySelectCell rows in a 520
        // by 600 area. It is set before waiting, so the Lottery/List answer fills it.
        select.Table = Game.List<VListController>(select, "Prefabs/Cell/LotterySelectCell", new Vector2(520, 600));
        // Two cells means the two pools of Lottery/List, the star pool and the moon pool.
        Assert.True(game.RunUntil(() => Cells(select).Length == 2), game.Log);
        return select;
    }

    private static LotterySelectCell[] Cells(LotterySelectView select)
    {
        // The used cells are not kept in list order. Sorting by Index makes [0] the first pool and
        // [1] the second.
        return select.Table.GetUsedCells().OrderBy(c => c.Index).Cast<LotterySelectCell>().ToArray();
    }

    // A pool's row in the list: LotteryMainView with that pool.
    private LotteryMainView OpenPool(Game game, int index)
    {
        Cells(OpenSelect(game))[index].OnLotteryPoolClick();
        Assert.True(game.RunUntil(() => game.View<LotteryMainView>() != null), game.Log);
        return game.View<LotteryMainView>();
    }

    // The template that Loader instantiates a view from: what its real prefab holds is set on it here.
    private static T Prefab<T>() where T : Component
    {
        // Resources.Load returns the asset itself, not a copy. A change made here shows in every
        // view instantiated from it afterwards, so it must come before the view opens.
        return Resources.Load<GameObject>(ViewPath.GetViewPath(typeof(T).Name)).GetComponent<T>();
    }

    /// <summary>
    /// Clones the first item under the same parent until the list has count items. For example, one
    /// item with count 3 gets two clones. An empty list throws at list[0].
    /// </summary>
    private static void Fill<T>(System.Collections.Generic.List<T> list, int count) where T : Component
    {
        while (list.Count < count) list.Add(Object.Instantiate(list[0], list[0].transform.parent));
    }

    // An effect's loaded art (an engine asset): the objects at the paths the code looks up, under the loader.
    private static void Art(AssetBundleLoader loader, params string[] paths)
    {
        // The nodes are built under a child of the loader. Asset is set only once every path
        // exists.
        var asset = new GameObject("Asset");
        asset.transform.SetParent(loader.transform, false);
        foreach (string path in paths) Node(asset.transform, path);
        loader.Asset = asset;
    }

    /// <summary>
    /// Finds or makes each '/'-separated name, one level at a time, as Transform.Find with a plain
    /// name only looks at direct children. Asking again for the same path returns the same
    /// Transform, which is how components are added onto the art afterwards.
    /// </summary>
    private static Transform Node(Transform root, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform next = root.Find(name);
            if (next == null) { next = new GameObject(name).transform; next.SetParent(root, false); }
            root = next;
        }
        return root;
    }

    private void Confirm(Game game)
    {
        // The confirmation alert comes before any draw request; OnClickOk is what lets the draw go
        // on.
        Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null), game.Log);
        game.View<AlertRewardView>().OnClickOk();
    }

    // From the draw's answer through LotteryScene's effect (skipped as the player may) back to MainScene's result.
    private LotteryResultView Result(Game game)
    {
        // Up to 600 frames, as the effect's scene has to load first.
        Assert.True(game.RunUntil(() => game.View<LotteryEffectView>() != null, 600), game.Log);
        game.View<LotteryEffectView>().OnSkipClick();
        Assert.True(game.RunUntil(() => game.View<LotteryResultView>() != null, 600), game.Log);
        // A few more frames so the result view has filled its texts and list before it is read.
        game.RunUntil(() => false, 3);
        return game.View<LotteryResultView>();
    }

    [Fact]
    public void ThePoolsShowInTheSelectView()
    {
        using (var game = LogIn())
        {
            var cells = Cells(OpenSelect(game));
            Assert.Equal(new[] { "Star Pool", "Moon Pool" }, cells.Select(c => c.Name.text));
            Assert.True(game.Requested("Lottery/List"));

            cells[1].OnLotteryPoolClick();
            Assert.True(game.RunUntil(() => game.View<LotteryMainView>() != null), game.Log);
            var main = game.View<LotteryMainView>();
            Assert.Equal("Moon Pool", main.Name.text);
            // The moon pool's single draw is action 201 at 500.
            Assert.Equal(201, main.OneAction.action_id);
            Assert.Equal("500", main.OneButton.CostCount.text);
        }
    }

    [Fact]
    public void TheOddsShowFromTheGachaProbTable()
    {
        using (var game = LogIn())
        {
            var main = OpenPool(game, 0);
            // The odds view's prefab holds a reward group for each of sun, moon and star.
            Fill(Prefab<LotteryProbabilityView>().LotteryRewardGroupItems, 3);

            main.OnProbabilityClick();
            var odds = game.View<LotteryProbabilityView>();
            Assert.NotNull(odds);
            Assert.Equal("Odds", odds.TitleText1.text);
            var single = odds.LotteryProbabilityItems[0];
            // The single draw's two odds, as the gacha_prob table gives them.
            Assert.Equal(new[] { "90%", "10%" }, single.ProbabilityTextList.Select(t => t.text));
            Assert.Equal("100%", single.StatisticsTextList[0].text);
            Assert.Equal("Sun", odds.LotteryRewardGroupItems[0].VELDEBEXTitleText.text);
            Assert.Equal("Star Blade", odds.LotteryRewardGroupItems[0].LotteryRewardGridItems[0].LotteryRewardItems[0].VELDEBEXText.text);
            Assert.Equal("Moon Shield", odds.LotteryRewardGroupItems[1].LotteryRewardGridItems[0].LotteryRewardItems[0].VELDEBEXText.text);
        }
    }

    [Fact]
    public void ASingleDrawEndsInTheResultWithTheCardDrawn()
    {
        using (var game = LogIn())
        {
            var main = OpenPool(game, 0);
            main.OnGetOneClick();
            Confirm(game);
            var result = Result(game);

            Assert.True(game.Requested("Lottery/GetOneByItem"));
            Assert.Single(LotteryRequest.LotteryTrumps);
            Assert.Equal("Star Blade", LotteryRequest.LotteryTrumps[0].config.trump_name);
            Assert.True(result.OneEquip.gameObject.activeSelf);
            Assert.Contains("Cards", result.ResultText.text);
            Assert.NotNull(UserModel<TrumpModel, TrumpConfig>.Get("g1"));
            // Ten tickets less the one this draw paid leaves 9.
            Assert.Equal(9, ItemModel.GetCount(20));
        }
    }

    [Fact]
    public void ATenDrawEndsInTheResultWithTenCards()
    {
        using (var game = LogIn())
        {
            // The result's grid holds trump icons as its cells.
            Prefab<LotteryResultView>().GridList.CellPrefab = Resources.Load<GameObject>("Prefabs/Cell/TrumpIconNew");
            var main = OpenPool(game, 0);
            main.OnGetTenClick();
            Confirm(game);
            var result = Result(game);

            Assert.True(game.Requested("Lottery/GetTenByItem"));
            Assert.Equal(10, LotteryRequest.LotteryTrumps.Count);
            // Nine of the ten cards drawn are Moon Shield.
            Assert.Equal(9, LotteryRequest.LotteryTrumps.Count(t => t.config.trump_name == "Moon Shield"));
            Assert.True(result.GridList.gameObject.activeSelf);
            Assert.Equal(10, result.OnCellCountGet(result.GridList));
            Assert.NotEmpty(result.GridList.GetUsedCells());
            Assert.False(result.OneEquip.gameObject.activeSelf);
            // All ten tickets are paid, leaving 0.
            Assert.Equal(0, ItemModel.GetCount(20));
        }
    }

    [Fact]
    public void AMemoryDrawShowsTheMemoryDrawnAndAddsItToThePlayers()
    {
        using (var game = LogIn())
        {
            // The memory draw's effect prefab with its effects' art and the card face it moves onto them.
            var effect = Prefab<MemoryLotteryEffectView>();
            // The effect views read these paths and components from their loaded art. Each one
            // must be in place before the memory lottery opens.
            Art(effect.Idle, "My3 (1)");
            Node(effect.Idle.Asset.transform, "My3 (1)").gameObject.AddComponent<Spine.Unity.SkeletonAnimation>();
            Art(effect.Click1, "huangjing/zhuti/kapai", "huangjing/zhuti/1/s");
            Node(effect.Click1.Asset.transform, "huangjing/zhuti/kapai").gameObject.AddComponent<SpriteRenderer>();
            Art(effect.Click2, "zhuti/s", "zhuti/kaipai/Memory");
            Art(effect.RoleCoin, "zhuti/yaohun", "r", "s", "sr", "ssr");
            Node(effect.RoleCoin.Asset.transform, "zhuti/yaohun").gameObject.AddComponent<SpriteRenderer>();
            Node(effect.CardForeRoot.transform, "VELDEBEXMaskImage/Icon").gameObject.AddComponent<UIImage>();
            Node(effect.CardForeRoot.transform, "MemoryFrame").gameObject.AddComponent<UIImage>();

            game.View<HomeView>().OnClickMemoryLottery();
            var view = game.View<MemoryLotteryView>();
            view.btns.SetActive(false); // the prefab hides the buttons until the pools have come
            Assert.True(game.RunUntil(() => view.btns.activeSelf), game.Log);

            view.LotteryByGold();
            Confirm(game);
            Assert.True(game.RunUntil(() => game.View<MemoryLotteryEffectView>() != null, 600), game.Log);
            // A few frames for the effect view to fill its name.
            game.RunUntil(() => false, 3);
            Assert.Equal("First Snow", game.View<MemoryLotteryEffectView>().Name.text);
            game.View<MemoryLotteryEffectView>().Skip();
            Assert.True(game.RunUntil(() => game.View<MemoryLotteryResultView>() != null, 600), game.Log);
            game.RunUntil(() => false, 3);

            var result = game.View<MemoryLotteryResultView>();
            Assert.Equal("First Snow", result.Name.text);
            Assert.Equal("5", result.RoleCoinText.text);
            Assert.True(game.Requested("lottery/Memory"));
            // The gold after the draw, as the answer's values give it.
            Assert.Equal(800, PlayerModel.gold);
            Assert.Equal(new[] { "First Snow" }, MemoryModel.List(false).Select(m => m.Config.name)); // the answer's user_memory
        }
    }

    // The draw's cost as GachaActionConfig.GetCost rules: the ticket (Cost0) while there are enough of them,
    // else the pool's Cost; faith can always be bought, another currency short gets the code's message.
    [Fact]
    public void TheTicketsArePaidWhileTheyLastThenTheCost()
    {
        using (var game = LogIn("lottery-few"))   // 9 tickets, 400 faith
        {
            var main = OpenPool(game, 0);
            // GetCost's answers here: 2 pays with tickets, 1 pays with faith, and 0 (the moon pool
            // below) pays with another currency.
            Assert.Equal(2, main.OneAction.GetCost());   // one ticket will do
            Assert.Equal(1, main.TenAction.GetCost());   // ten will not: faith
            main.OnGetTenClick();
            Confirm(game);
            Result(game);

            Assert.True(game.Requested("Lottery/GetTen"));
            Assert.False(game.Requested("Lottery/GetTenByItem"));
            // Ten star draws at 30 faith each cost 300, so 400 faith leaves 100.
            Assert.Equal(100, PlayerModel.faith);
            // The nine tickets are untouched, as ten are needed.
            Assert.Equal(9, ItemModel.GetCount(20));
        }
    }

    [Fact]
    public void TooLittleCurrencyGetsTheCodesMessageButFaithCanBeBought()
    {
        using (var game = LogIn("lottery-poor"))   // no tickets, no faith, 100 gold
        {
            var moon = OpenPool(game, 1);   // 500 gold a draw
            Assert.Equal(0, moon.OneAction.GetCost());
            moon.OnGetOneClick();
            // Ten frames are long enough for an alert to open if one would; none should.
            game.RunUntil(() => false, 10);
            Assert.Null(game.View<AlertRewardView>());
            // The code's message shows through a ChangeTextAlpha somewhere in the scene, so every
            // one is searched.
            Assert.Contains(Object.FindObjectsOfType<ChangeTextAlpha>(), t => t.Text.text == "Not enough to draw");
            Assert.False(game.Requested("Lottery/GetOne"));

            // SetModel switches this same view to pool 0 without reopening it.
            game.View<LotteryMainView>().SetModel(0);   // the star pool: 30 faith a draw, faith can be bought
            var star = game.View<LotteryMainView>();
            Assert.Equal(1, star.OneAction.GetCost());
            star.OnGetOneClick();
            Assert.True(game.RunUntil(() => game.View<AlertRewardView>() != null), game.Log);
            // The faith draw only opens the confirmation; no request goes until it is confirmed.
            Assert.False(game.Requested("Lottery/GetOne"));
        }
    }
}
