/// <summary>
/// 建筑格子数据
/// </summary>
public class BuildingCellData
{
    /// <summary>
    /// 建筑配置
    /// </summary>
    public BuildingConfig Config;

    /// <summary>
    /// 建筑数据
    /// </summary>
    public BuildingModel Model;

    /// <summary>
    /// Cached build result, written only by CheckBuildState; it goes stale when Count, the item
    /// count or resources change until CheckBuildState runs again.
    /// </summary>
    public bool buildState;

    /// <summary>
    /// Compared against Config.build_max; once it reaches that cap, building is refused before any
    /// item or cost check.
    /// </summary>
    public int Count;

    /// <summary>
    /// 是否能开启
    /// </summary>
    public bool Enabled = true;

    /// <summary>
    /// 是否可以建造
    /// </summary>
    public bool CanBuild()
    {
        // 建筑堆上限
        if (Count >= Config.build_max) return false;

        // 养殖铲
        var item = UserModel<ItemModel, ItemConfig>.Get(Config.item_id.ToString());
        // Building needs at least one of the config's item_id item; an absent entry counts as
        // zero.
        if (item == null || item.num < 1) return false;

        // 可建造数量
        if (Model == null)
        {
            // With no Model, the cost comes from the config's level-0 upgrade entry.
            return Config.GetLvup(0).BuildCost.HaveEnough(1);
        }

        return Model.LevelUpConfig.BuildCost.HaveEnough(1);
    }

    /// <summary>
    /// 是否建造达到上限
    /// </summary>
    public bool IsBuildMax
    {
        get { return Count >= Config.build_max; }
    }

    /// <summary>
    /// 检测可建造状态
    /// </summary>
    public void CheckBuildState()
    {
        // Runs the same checks in the same order as CanBuild, storing the result instead of
        // returning it.
        if (Count >= Config.build_max)
        {
            buildState = false;
            return;
        }

        ItemModel item = UserModel<ItemModel, ItemConfig>.Get(Config.item_id.ToString());
        if ((item == null) || (item.num < 1))
        {
            buildState = false;
            return;
        }

        if (Model == null)
        {
            buildState = Config.GetLvup(0).BuildCost.HaveEnough(1);
        }
        else
        {
            buildState = Model.LevelUpConfig.BuildCost.HaveEnough(1);
        }
    }
}
