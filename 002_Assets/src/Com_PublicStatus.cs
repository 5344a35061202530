/// <summary>
/// 战斗全局状态
/// </summary>
public class Com_PublicStatus
{
    public enum Type
    {
        Idle,
        BattleStart,
        WaveStart,
        BossWarning,
        WaitEntry,
        Story,
        Wait,
        Cutin,
        Free,
    }

    /// <summary>
    /// A new instance starts in Idle, the first listed state.
    /// </summary>
    public Type status = Type.Idle;
    public BattleEntity cutinEntity;
    public bool unitEntryed;
}
