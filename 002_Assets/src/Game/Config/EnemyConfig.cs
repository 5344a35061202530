/// <summary>
/// 敌人：等级、体力与其图鉴信息
/// </summary>
public class EnemyConfig : ConfigModel<EnemyConfig>
{
    public int enemy_id;
    public int enemy_info_id;
    public int level;
    public int hp;

    /// <summary>
    /// The info is looked up from enemy_info_id on every access rather than stored.
    /// </summary>
    public EnemyInfoConfig Info
    {
        get { return EnemyInfoConfig.Get(enemy_info_id); }
    }
}
