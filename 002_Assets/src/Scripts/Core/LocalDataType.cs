/// <summary>
/// 本地存储的键
/// </summary>
public enum LocalDataType
{
    /// <summary>
    /// Each member name is used as a PlayerPrefs key as it stands, so renaming a member loses the
    /// value stored under the old name.
    /// </summary>
    Account,
    Password,
    MusicVolume,
    EffectVolume,
    VoiceVolume,
    AVGSpeed,
    LastBattleSpeedLevel,
    RoleListSortType,
    RoleListIncrease,
    WareHouseTrumpSortType,
    WareHouseTrumpIncrease,
    MemorySortType,
    MemoryIncrease,
    TeamChooseRoleSortType,
    TeamChooseRoleIncrease,
    TownChooseRoleSortType,
    TownChooseRoleIncrease,
    QuestChooseRoleSortType,
    QuestChooseRoleIncrease,
    TeamProperty,
    MysteryShopSystemEnabled,
    ModuleUnlockEffect,
    EmoteGroupSort,
    NewBuildBluePrintGuide,
}
