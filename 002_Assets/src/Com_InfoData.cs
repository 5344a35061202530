/// <summary>
/// 单位信息
/// </summary>
public class Com_InfoData
{
    public int id;
    public int config_id;
    /// <summary>
    /// Starts empty rather than null, so it can be shown before it is set.
    /// </summary>
    public string name = string.Empty;
    public int rarity;
    public int level;
    public int star;
    public int broke;
    public int element;
    // 是否以登场动画（boss）入场
    public bool entry;
    public float entry_delay;
    public float boss_entry;
}
