/*
 * One ranking page: its entries plus the player's own row. Statics share the current activity id
 * and cached world and friend pages.
 */
using System.Collections.Generic;

public class TownActivityRankPageModel
{
    public List<TownActivityRankModel> rank;
    public TownActivityRankModel myRank;

    public static int curActId;
    public static TownActivityRankPageModel worldPageData;
    public static TownActivityRankPageModel friendPageData;
}
