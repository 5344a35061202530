using LitJson;

/// <summary>
/// 商铺
/// </summary>
public class BusinessModel : UserModel<BusinessModel, StoreConfig>
{
    /// <summary>
    /// 购买与否标志位 0:未购买
    /// </summary>
    public int flag;

    /// <summary>
    /// 购买消耗
    /// </summary>
    public Cost cost = new Cost();

    /// <summary>
    /// 购买奖品
    /// </summary>
    public Reward reward = new Reward();
}
