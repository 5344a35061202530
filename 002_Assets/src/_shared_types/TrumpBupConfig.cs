/// <summary>
///	 战纹突破配置 ClassName: TrumpBupConfig
/// </summary>
public partial class TrumpBupConfig : ConfigModel<TrumpBupConfig>
{
	/// <summary>
    /// 编号
    /// </summary>
	public int id;
	/// <summary>
    /// 突破星级
    /// </summary>
	public int star;
	/// <summary>
    /// ID
    /// </summary>
	public int trump_id;
	/// <summary>
    /// 攻击力加成
    /// </summary>
	public int attack_up;
	/// <summary>
    /// 体力加成
    /// </summary>
	public int hp_up;
	/// <summary>
    /// 速度加成
    /// </summary>
	public int speed_up;
	/// <summary>
    /// 攻击力训练加成比
    /// </summary>
	public int attack_rate;
	/// <summary>
    /// 体力训练加成比
    /// </summary>
	public int hp_rate;
	/// <summary>
    /// 速度训练加成比
    /// </summary>
	public int speed_rate;
	/// <summary>
    /// 消耗
    /// </summary>
	public Cost Cost;
}
public partial class TrumpBupConfig : ConfigModel<TrumpBupConfig>
{
    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        TrumpConfig config = ConfigModel<TrumpConfig>.Get(trump_id);
        config.AddBupConfig(this);
    }

    public static TrumpBupConfig GetBupConfig(int trumpid,int broke)
    {
        return null;
    }

    /// <summary>
    /// 当前总攻击力加成
    /// </summary>
    /// <returns></returns>
    public int GetAtkUp()
    {
        int value = 0;
        foreach (var one in Datas)
        {
            if (one.Value.trump_id == trump_id && one.Value.star <= star)
                value += one.Value.attack_up;
        }
        return value;
    }

    /// <summary>
    /// 当前加血量
    /// </summary>
    /// <returns></returns>
    public int GetHpUp()
    {
        int value = 0;
        foreach (var one in Datas)
        {
            if (one.Value.trump_id == trump_id && one.Value.star <= star)
                value += one.Value.hp_up;
        }
        return value;
    }

    /// <summary>
    /// 当前加移动力
    /// </summary>
    /// <returns></returns>
    public int GetSpeeddUp()
    {
        int value = 0;
        foreach (var one in Datas)
        {
            if (one.Value.trump_id == trump_id && one.Value.star <= star)
                value += one.Value.speed_up;
        }
        return value;
    }
}
