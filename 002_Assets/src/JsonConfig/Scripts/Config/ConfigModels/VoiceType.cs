/// <summary>
/// 角色语音，名称即语音文件名；每种语音的下一个值是升星后的语音，走路语音有两句
/// </summary>
public enum VoiceType
{
    /// <summary>
    /// Only even values are declared. The odd values in between are reached by adding one, e.g.
    /// y_attack 0 becomes 1.
    /// </summary>
    y_attack = 0,
    y_battle_init = 2,
    y_battle_lose = 4,
    y_battle_win = 6,
    y_duizhang = 8,
    y_tiqu = 10,
    y_walk_h_01 = 12,
}
