/// <summary>
/// 商店功能数据
/// </summary>
public class BusinessDataModel : BaseDataModel
{
    /// <summary>
    /// 下一次刷新的时间
    /// </summary>
    public int next_fresh_date;

    /// <summary>
    /// 刷新消耗
    /// </summary>
    public Cost fresh_cost = new Cost();

    internal override void Initialization()
    {
        base.Initialization();

        next_fresh_date = 0;
        fresh_cost = new Cost();

    }
}
