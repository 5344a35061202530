/// <summary>
/// 关卡数据：波次与倒计时
/// </summary>
public class Com_BattleStage
{
    public float battleTimeDown;
    public int wave;
    public int waveMax;
    public BattleConfig mainBattleConfig;
    /// <summary>
    /// Kept apart from mainBattleConfig, so the config in use can change while the main one is
    /// kept.
    /// </summary>
    public BattleConfig currentBattleConfig;
    // 最后造成伤害的我方单位，用于播放胜负语音
    public BattleEntity lastDamage;
    public bool startVoice;
}
