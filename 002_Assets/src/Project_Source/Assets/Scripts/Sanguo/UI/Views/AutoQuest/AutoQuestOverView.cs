/*
 * Dialog for one running dispatch. SetQuestInfo stores the exploration id in
 * QuestRequest.explore_id, and RefreshUI looks up the matching AutoQuestModel and fills in the
 * exploration text, role icon and name. Update refreshes the remaining time every frame. The
 * cancel, skip and finish buttons send QuestRequest calls, and each of the three __Quest_ handlers
 * named after those calls closes the dialog.
 */
using UnityEngine;

/// <summary>
/// 派遣中的探索点: 剩余时间, 取消/加速/完成
/// </summary>
public class AutoQuestOverView : ViewController
{
    public UIText ExploreName;
    public UIText Description;
    public UIImage RoleIcon;
    public UIText RoleName;
    public UIText RestTime;
    public VELDEBEXButton SkipBtn;
    public VELDEBEXButton FinishBtn;

    private AutoQuestModel _autoQuest;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public void SetQuestInfo(int explore_id)
    {
        QuestRequest.explore_id = explore_id;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        // If the id has no entry, the fields stay unchanged. TryGetValue still sets _autoQuest to
        // null, which stops Update from refreshing.
        if (!AutoQuestModel.AutoQuestDict.TryGetValue(QuestRequest.explore_id, out _autoQuest))
        {
            return;
        }
        MapExploreModel explore = UserModel<MapExploreModel, MapExploreConfig>.Get(_autoQuest.explore_id);
        ExploreName.text = explore.Config.explore_tag + " " + explore.Config.explore_name;
        Description.text = explore.Config.description;
        RoleModel role = UserModel<RoleModel, RoleConfig>.Get(_autoQuest.role_id);
        RoleIcon.spriteInfo = role.GetIcon();
        RoleName.text = role.GetNickName();
        UpdateRestTime();
    }

    private void Update()
    {
        if (_autoQuest != null)
        {
            UpdateRestTime();
        }
    }

    private void UpdateRestTime()
    {
        // Seconds left are endtime minus server time. For example, endtime 1000 at server time 940
        // leaves 60, and at 1000 or later the dispatch counts as finished.
        int restSecond = _autoQuest.endtime - GameTimeTool.ServerTime();
        bool finished = restSecond <= 0;
        RestTime.text = finished ? TextConfig.Tr(11600025) : GameTimeTool.GetCDTimeStr(restSecond);
        // Exactly one of the skip and finish buttons is visible at a time.
        SkipBtn.gameObject.SetActiveEx(!finished);
        FinishBtn.gameObject.SetActiveEx(finished);
    }

    public void OnClickCancel()
    {
        QuestRequest.CancelAutoQuest();
    }

    public void OnClickSkip()
    {
        QuestRequest.SkipAutoQuest();
    }

    public void OnClickFinish()
    {
        QuestRequest.FinishAutoQuest();
    }

    public void __Quest_CancelAutoQuest()
    {
        OnCloseClick();
    }

    public void __Quest_SkipAutoQuest()
    {
        OnCloseClick();
    }

    public void __Quest_FinishAutoQuest()
    {
        OnCloseClick();
    }
}
