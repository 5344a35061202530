/// <summary>
/// 道具界面之间传递的数据：从道具详情跳去合成时选中的道具
/// </summary>
public class ItemDataModel : BaseDataModel
{
    /// <summary>
    /// Carries one selected ItemConfig between item views; Initialization resets it to null after
    /// the base reset.
    /// </summary>
    public ItemConfig SelectItem;

    internal override void Initialization()
    {
        base.Initialization();
        SelectItem = null;
    }
}
