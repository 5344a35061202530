/// <summary>
/// 战斗入口：战斗类型、连续战斗与跳转到战斗场景
/// </summary>
public class BattleHelper
{
    public enum BattleType
    {
        QuestBattle,
        EncounterBattle,
        MultyBossBattle,
        BossActivityBattle,
    }

    public static BattleType Type = BattleType.QuestBattle;

    // 当前挑战的boss（多人boss、活动boss）
    public static BossModel CurrentBoss;

    // 剩余连续战斗次数，-1 表示不连战
    public static int RepeatBattle = -1;
    // 本次连战结束后停止
    public static bool NextRepeatStop;
    // 失败时停止连战
    public static bool StopRepeatWithFaild;
    // 连战累计的奖励
    public static Com_RewardData RepeatBattleReward;

    /// <summary>
    /// Jump sets NavigateController.SwitchState before it calls SwitchScene&lt;BattleScene&gt;(),
    /// so the state is already in place when the switch starts. None of these jump methods change
    /// Type or the repeat fields.
    /// </summary>
    public static void JumpBattle()
    {
        Jump(SceneSwitchState.QuestToBattle);
    }

    /// <summary>
    /// This uses the same QuestToBattle state as JumpBattle.
    /// </summary>
    public static void JumpBattleByEncounter()
    {
        Jump(SceneSwitchState.QuestToBattle);
    }

    public static void JumpBattleByMultyBoss()
    {
        Jump(SceneSwitchState.MultyBossToBattle);
    }

    public static void JumpBattleByBossActivity()
    {
        Jump(SceneSwitchState.BossActivityToBattle);
    }

    private static void Jump(SceneSwitchState state)
    {
        NavigateController.SwitchState = state;
        NavigateController.SwitchScene<BattleScene>();
    }
}
