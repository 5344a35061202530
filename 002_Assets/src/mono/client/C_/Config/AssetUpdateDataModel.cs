//更新的数据
public class AssetUpdateDataModel
{
    /// <summary>
    /// Starts at 0 until assigned; a float holds whole numbers exactly only up to 16777216.
    /// </summary>
    public float NeedUpdateFileSizes;
}
