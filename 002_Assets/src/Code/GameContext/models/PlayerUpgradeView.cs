/// <summary>
/// 玩家升级提示
/// </summary>
public class PlayerUpgradeView : ViewController
{
    public UIText LevelText;
    public UIText MaxApText;
    public UIText MapExploreText;

    /// <summary>
    /// Shown in the dialog queue, with no aid view.
    /// </summary>
    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        // The AP cap and map exploration values come from the UserLvupConfig row keyed by the
        // player's current level.
        UserLvupConfig config = ConfigModel<UserLvupConfig>.Get(PlayerModel.level);
        LevelText.text = PlayerModel.level.ToString();
        MaxApText.text = config.max_ap.ToString();
        MapExploreText.text = config.map_explore.ToString();
    }
}
