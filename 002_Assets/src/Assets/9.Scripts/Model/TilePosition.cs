/*
 * Converts between diamond-grid tile coordinates and map positions using a static tile size and
 * offset. PositionToTilePos inverts TilePosToPosition and rounds to the nearest tile.
 */
using UnityEngine;

/// <summary>
/// 斜45度地图的格子坐标与地图坐标换算（格子大小读自地图文件）
/// </summary>
public class TilePosition
{
    public static int BoxWidth = 128;
    public static int BoxHeight = 64;
    public static Vector2 BoxOffset = Vector2.zero;

    /// <summary>
    /// 格子中心在地图上的位置
    /// </summary>
    public static Vector2 TilePosToPosition(int x, int y)
    {
        // With 128x64 tiles, tile (2,1) maps to (64, 96) before the offset is added.
        return new Vector2((x - y) * BoxWidth * 0.5f, (x + y) * BoxHeight * 0.5f) + BoxOffset;
    }

    /// <summary>
    /// 地图上的位置落在哪个格子
    /// </summary>
    public static Vector2Int PositionToTilePos(Vector2 position)
    {
        Vector2 pos = position - BoxOffset;
        float a = pos.x / (BoxWidth * 0.5f);
        float b = pos.y / (BoxHeight * 0.5f);
        // a equals x minus y and b equals x plus y in tile units, so half their sum and half their
        // difference recover x and y.
        return new Vector2Int(Mathf.RoundToInt((a + b) * 0.5f), Mathf.RoundToInt((b - a) * 0.5f));
    }
}
