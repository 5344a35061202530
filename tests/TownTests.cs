using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

// The town: HomeView's town button (VELDEBEXTownHelper.JumpToTown) asks Town/GetTown and opens TownView,
// whose TileManager lays out the map (Config/veldebex_map.json) and puts up the player's buildings (user_build).
public class TownTests
{
    // What only the real prefabs hold, set on the prefab assets before the town loads them: the map object carries
    // its tile layers (floors 0-5, road 6, building 7), its TileManager and its TilemapTouch (with its camera);
    // a building has its two highlight sprites and its level-up frame's four corner roots.
    internal static void DressPrefabs()
    {
        var town = Resources.Load<GameObject>("Prefabs/View/TownView").GetComponent<TownView>();
        var ti = town.Tilemap;
        var layers = ti.TilemapLayers;
        var map = layers.gameObject;
        while (layers.Layers.Count < 8)
        {
            var go = new GameObject("Layer" + layers.Layers.Count);
            go.transform.SetParent(map.transform, false);
            layers.Layers.Add(go.AddComponent<Tilemap>());
        }
        foreach (var stray in town.GetComponentsInChildren<TileManager>(true).Where(m => m.gameObject != map)) Object.DestroyImmediate(stray);
        foreach (var stray in town.GetComponentsInChildren<TilemapTouch>(true).Where(m => m.gameObject != map)) Object.DestroyImmediate(stray);
        ti.TileManager = layers.Manager = map.GetComponent<TileManager>() ?? map.AddComponent<TileManager>();
        ti.TilemapTouch = layers.Touch = map.GetComponent<TilemapTouch>() ?? map.AddComponent<TilemapTouch>();
        if (ti.TilemapTouch.Camera == null) ti.TilemapTouch.Camera = map.AddComponent<Camera>();

        var unit = Resources.Load<GameObject>("Prefabs/Town/BuildingUnit").GetComponent<BuildingUnit>();
        unit.Highlights = new[] { Part<UISpriteRenderer>(unit, "Highlight0"), Part<UISpriteRenderer>(unit, "Highlight1") };
        // the farm's art (Prefabs/Town/Buildings/<fg>) carries its BuildingIcon with the touch area
        var art = Resources.Load<GameObject>("Prefabs/Town/Buildings/build_121001");
        var icon = art.GetComponent<BuildingIcon>() ?? art.AddComponent<BuildingIcon>();
        icon.TouchRect = icon.TouchRect ?? Part<RectTransform>(icon, "Touch");
        icon.OutsideRect = icon.OutsideRect ?? Part<RectTransform>(icon, "Outside");
        icon.Images = icon.Images ?? Part<Transform>(icon, "Images");
        if (icon.TouchRect.GetComponent<BuildingTouch>() == null) icon.TouchRect.gameObject.AddComponent<BuildingTouch>();
        unit.LvUp.Roots = Enumerable.Range(0, 4).Select(i => Part<Transform>(unit.LvUp, "Root" + i).gameObject).ToArray();
    }

    private static T Part<T>(Component owner, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    private static bool Run(Game game, System.Func<bool> condition, int frames = 300)
    {
        return game.RunUntil(condition, frames);
    }

    private static void EnterTown(Game game)
    {
        game.LogIn();
        DressPrefabs();
        game.View<HomeView>().OnClickVELDEBEX();
        Assert.True(Run(game, () => game.View<TownView>() != null && TilemapInterface.I.TileManager.AllTiles.Count > 0), game.Log);
        Run(game, () => false, 5);
    }

    [Fact]
    public void TheTownButtonOpensThePlayersTownOnItsMap()
    {
        using (var game = new Game("town"))
        {
            EnterTown(game);

            Assert.True(game.Requested("Town/GetTown"));
            Assert.Equal("Town", TownModel.User.town_name);
            Assert.Equal(VELDEBEXTownType.Self, TownModel.User.TownType);
            // the map's 6x6 open tiles (Config/veldebex_map.json) are laid as mud land, free to build on
            var tiles = TilemapInterface.I.TileManager;
            Assert.Equal(36, tiles.AllTiles.Values.Count(t => t.Enabled));
            Assert.True(tiles.Get(4, 4).IsOpen);
            Assert.True(tiles.Get(4, 4).CanBuild());
            Assert.False(tiles.Get(9, 9).CanBuild());
            // the player's farm from user_build
            var farm = BuildingModel.Get("b1");
            Assert.Equal("Farm", farm.Config.build_name);
            Assert.Equal(new Vector3Int(1, 1, 0), farm.Pos);
            Assert.Equal(new Vector2Int(2, 2), farm.Space);
        }
    }
}
