/// <summary>
/// 建筑效果，名称与建筑表效果字段的键一致
/// </summary>
public enum BuildingEffectType
{
    /// <summary>
    /// With no explicit values, members number from 0 in listed order.
    /// </summary>
    attack,
    attack_rate,
    hp,
    hp_rate,
    speedup,
    product,
    product_rate,
    autoquest,
    autoquest_rate,
    battle_prob,
    trump_limit,
}
