/// <summary>
/// 繁荣度排行的一行
/// </summary>
public class VELDEBEXProsperityRankItem : TableViewCell
{
    public UIImage RankIcon;
    public UIText RankText;
    public UIText NameText;
    public UIText TownNameText;
    public UIText TownLevelText;
    public UIText BoomText;
    public UIImage RelationIcon;

    private VELDEBEXProsperityInfo mInfo;

    public void SetInfo(VELDEBEXProsperityInfo info)
    {
        mInfo = info;
        // A null info hides the row, and because mInfo is stored first, clicks on it then do
        // nothing.
        if (info == null)
        {
            gameObject.SetActiveEx(false);
            return;
        }
        gameObject.SetActiveEx(true);
        // Every widget is optional; unassigned ones are skipped.
        if (RankIcon != null) info.SetRankIcon(RankIcon);
        // A rank of zero or below shows a dash: rank 0 gives "-", rank 7 gives "7".
        if (RankText != null) RankText.text = info.rank > 0 ? info.rank.ToString() : "-";
        if (NameText != null) NameText.text = info.nickname;
        if (TownNameText != null) TownNameText.text = info.town_name;
        if (TownLevelText != null) TownLevelText.text = TextConfig.Tr(10000005) + info.town_level;
        if (BoomText != null) BoomText.text = info.boom.ToString();
        if (RelationIcon != null) info.SetRelationIcon(RelationIcon);
    }

    public override void OnCellClick()
    {
        // Clicks on your own row are ignored; other rows jump to that player's town, tagged as
        // coming from the prosperity ranking.
        if (mInfo == null || mInfo.uid == PlayerModel.user_id) return;
        VELDEBEXTownHelper.JumpToTown(mInfo.uid, mInfo.nickname, mInfo.relation, TownNavigationState.TownProsperityToFriendTown);
    }
}
