/// <summary>
/// 红点类型
/// </summary>
public enum RedDotMold
{
    /// <summary>
    /// None comes first, so it is the default value, 0.
    /// </summary>
    None,
    Mail,
    Message,
    Story,
    Trump,
    TownStory,
    TownMainStory,
    ExploreActivityTask,
    VELDEBEXTown,
}
