// 建筑活动排行的一行，点击去对方小镇
public class BuildingActivityRankItem : TableViewCell
{
    /// <summary>
    /// Shows one rank entry and, when clicked, jumps to that player's town. SetInfo with null hides
    /// the row; otherwise it fills rank, name, level and building level and lets the model set the
    /// rank and relation icons. A rank of zero or less shows as a dash. Clicking your own entry or
    /// an empty row does nothing.
    /// </summary>
    public UIImage RankIcon;
    public UIText RankText;
    public UIText NameText;
    public UIText LevelText;
    public UIText BuildLevelText;
    public UIImage RelationIcon;

    private TownActivityRankModel mInfo;

    public void SetInfo(TownActivityRankModel info)
    {
        mInfo = info;
        if (info == null)
        {
            gameObject.SetActiveEx(false);
            return;
        }
        gameObject.SetActiveEx(true);
        info.SetRankIcon(RankIcon);
        RankText.text = info.rank > 0 ? info.rank.ToString() : "-";
        NameText.text = info.nickname;
        LevelText.text = info.level.ToString();
        BuildLevelText.text = info.build_level.ToString();
        info.SetRelationIcon(RelationIcon);
    }

    public override void OnCellClick()
    {
        if (mInfo == null || mInfo.uid == PlayerModel.user_id) return;
        VELDEBEXTownHelper.JumpToTown(mInfo.uid, mInfo.nickname, mInfo.Relation, TownNavigationState.TownBuildRankToFriendTown);
    }
}
