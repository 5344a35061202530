/// <summary>
/// 小镇编辑时画笔的错误
/// </summary>
public enum TilemapBrushError
{
    None = 0,
    TileOutside,        //超出可编辑地块
    BuildingBlock,      //被建筑挡住
    RiverBlock,         //被河流挡住
    RoadDrawNotAtEnd,   //道路没有从端点画
}
