/// <summary>
/// 进入小镇的来源
/// </summary>
public enum TownNavigationState
{
    /// <summary>
    /// Only None has an explicit value; the rest follow as 1 to 6.
    /// </summary>
    None = 0,
    MainToFriendTown,
    MainFriendTownToFriendTown,
    FriendTownToFriendTown,
    TownToFriendTown,
    TownProsperityToFriendTown,
    TownBuildRankToFriendTown,
}
