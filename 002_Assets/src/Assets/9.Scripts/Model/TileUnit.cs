/*
 * Creates and tracks tile GameObjects on the isometric grid in a static dictionary keyed by cell
 * and layer, so each slot holds at most one entry. Create removes any tile already in the slot,
 * then builds a GameObject with a UISpriteRenderer. Its sprite comes from the resource config and
 * the splice index, and TilePosition places it. The ClearOne overloads, the layer-range Clear and
 * the full Clear remove units from both the dictionary and the scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地面上的一层图块（路面、小道等），按格子和层保存
/// </summary>
public class TileUnit : MonoBehaviour
{
    //层（BuildingConfig.sort_id）
    public enum SortId
    {
        地面 = 0,
        路面 = 1,
        小道 = 2,
        水面 = 3,
        围墙 = 4,
        装饰 = 5,
        植物 = 6,
        建筑 = 7,
    }

    public BuildingConfig Config;
    public int X;
    public int Y;
    public int Index; //拼接图块的序号
    public SortId Sort;
    public UISpriteRenderer Image;

    private static Dictionary<string, TileUnit> _units = new Dictionary<string, TileUnit>();

    /// <summary>
    /// For example, (3, 5, 路面) gives "3,5,1". The same string also names the GameObject.
    /// </summary>
    private static string Key(int x, int y, SortId sort)
    {
        return x + "," + y + "," + (int)sort;
    }

    public static TileUnit Create(BuildingConfig config, int x, int y, int index)
    {
        var sort = (SortId)config.sort_id;
        ClearOne(x, y, sort);

        var go = new GameObject(Key(x, y, sort));
        var unit = go.AddComponent<TileUnit>();
        unit.Config = config;
        unit.X = x;
        unit.Y = y;
        unit.Index = index;
        unit.Sort = sort;
        unit.Image = go.AddComponent<UISpriteRenderer>();
        // When the resource config is missing, the tile is still created and registered, only
        // without a sprite.
        var res = ConfigModel<ResourcesConfig>.Get(config.resource_id, true);
        if (res != null)
        {
            unit.Image.spriteInfo = Loader.GetSpriteInfo("Town/Tiles/" + res.fg + "_" + index);
        }
        var pos = TilePosition.TilePosToPosition(x, y);
        go.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
        _units[Key(x, y, sort)] = unit;
        return unit;
    }

    /// <summary>
    /// 隐藏屏幕外的图块
    /// </summary>
    public void HideOutside()
    {
        // Adds only the direct parent's local position, not further ancestors. The result is
        // compared against half the design size plus a 100-unit margin.
        Vector3 pos = transform.localPosition;
        if (transform.parent != null)
        {
            pos += transform.parent.localPosition;
        }
        bool inside = Mathf.Abs(pos.x) < Utils.DesignWidth / 2 + 100 && Mathf.Abs(pos.y) < Utils.DesignHeight / 2 + 100;
        gameObject.SetActive(inside);
    }

    public static void ClearOne(TileUnit unit)
    {
        if (unit == null) return;
        string key = Key(unit.X, unit.Y, unit.Sort);
        // The entry is removed only if it still points at this unit, so destroying a stale unit
        // leaves a newer tile in the same slot registered.
        if (_units.ContainsKey(key) && _units[key] == unit)
        {
            _units.Remove(key);
        }
        // Unity's Destroy takes effect at the end of the frame, so the object can outlive its
        // dictionary entry briefly.
        Destroy(unit.gameObject);
    }

    public static void ClearOne(int x, int y, SortId sort)
    {
        TileUnit unit;
        if (_units.TryGetValue(Key(x, y, sort), out unit))
        {
            ClearOne(unit);
        }
    }

    /// <summary>
    /// 清除该格子 sort 层及以下的图块
    /// </summary>
    public static void Clear(int x, int y, SortId sort)
    {
        // Layers are numbered, so sort 建筑 (7) clears layers 0 through 7 at that cell.
        for (int i = 0; i <= (int)sort; i++)
        {
            ClearOne(x, y, (SortId)i);
        }
    }

    public static void Clear()
    {
        // Iterates over a copy of the values. Units already destroyed compare equal to null in
        // Unity and are skipped.
        foreach (var unit in new List<TileUnit>(_units.Values))
        {
            if (unit != null)
            {
                Destroy(unit.gameObject);
            }
        }
        _units.Clear();
    }
}
