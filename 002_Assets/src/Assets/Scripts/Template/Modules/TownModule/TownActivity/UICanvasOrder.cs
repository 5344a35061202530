/// <summary>
/// 地图 Tilemap 层的序号 (TilemapLayers.Layers 的下标)
/// </summary>
public enum UICanvasOrder
{
    /// <summary>
    /// 建筑、角色等地图实体所在层
    /// </summary>
    VELDEBEXMapEntities = 6,
}
