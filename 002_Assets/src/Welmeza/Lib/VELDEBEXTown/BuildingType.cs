/// <summary>
/// 建筑类型（BuildingConfig.build_type），Combat 之前的和 MergeMat 是可升级的建筑
/// </summary>
public enum BuildingType
{
    /// <summary>
    /// Numbers are read from BuildingConfig.build_type, so renumbering breaks config lookups.
    /// </summary>
    None = 0,
    Function = 1,     //功能建筑
    WareHouse = 2,    //仓库
    Resource = 3,     //资源建筑
    Addition = 4,     //加成建筑
    Combat = 5,       //战斗
    Decoration = 6,   //装饰
    Floor = 7,        //地面
    Road = 8,         //道路
    Wall = 9,         //围墙
    Rubber = 10,      //拆除
    MergeMat = 11,    //合成材料
}
