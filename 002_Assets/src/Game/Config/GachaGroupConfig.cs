/// <summary>
/// 卡池分组
/// </summary>
public class GachaGroupConfig : ConfigModel<GachaGroupConfig>
{
    public int group_id;
    public string icon;         //卡池列表里的图

    /// <summary>
    /// The sprite path is the lottery image folder followed by icon.
    /// </summary>
    public SpriteInfo GetCellIcon()
    {
        return Loader.GetSpriteInfo(PathInfo.ImageLotteryPath + icon);
    }
}
