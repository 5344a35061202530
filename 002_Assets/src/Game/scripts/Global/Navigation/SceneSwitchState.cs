/// <summary>
/// 切换场景后, 新场景要打开的界面
/// </summary>
public enum SceneSwitchState
{
    Normal,
    MainToLottery,
    SpecialStoryToAvg,
    NormalStoryToAvg,
    ActivityStoryToAvg,
    StoryListToAvg,
    /// <summary>
    /// BattleHelper.JumpBattle and JumpBattleByEncounter both set this value.
    /// </summary>
    QuestToBattle,
    QuestToAvgToBattle,
    BattleToAvgToQuest,
    BattleToRoleList,
    BattleToTrumpList,
    BattleToLotteryView,
    BookToAvg,
    MainToFriendTown,
    TownToFriendTown,
    MemoryLotteryToEffect,
    MemoryLotteryToAvg,
    /// <summary>
    /// Set by BattleHelper.JumpBattleByMultyBoss. BossActivityToBattle is set by
    /// JumpBattleByBossActivity.
    /// </summary>
    MultyBossToBattle,
    BossActivityToBattle,
    StoreToAvg,
    MysteryShopToAvg,
}
