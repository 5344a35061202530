/*
 * Table cell for one helper's entry in a multi-boss fight history. SetModel takes the boss model
 * and one helper, then fills the head icon, team roles, boss name and damage. It also decides
 * which of the report and share buttons apply. Report and player-icon clicks send server requests
 * and act in their callbacks. The report callback marks the helper as reported, so the button
 * stays disabled when the cell is refreshed later.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultyBossHistoryCell : TableViewCell
{
    public FriendHeadIcon Icon;
    public UIImage[] RoleIcons;
    public DBText[] RoleLevels;
    public DBText BossNameLevel;
    public DBText Damage;
    public VELDEBEXButton ReportBtn;
    public VELDEBEXButton ShareBtn;

    MultyBossModel _model;
    MultyBossHelper _helper;

    void Start()
    {

    }

    public void SetModel(MultyBossModel model,
        MultyBossHelper helper)
    {
        _model = model;
        _helper = helper;

        Icon.SetInfo(helper.nickname, _helper.level, _helper.helper_id.role_id, _helper.helper_id.star);

        // teamList is built once from the team dictionary and cached on the helper, so reused
        // cells do not rebuild it; each entry's role_id is taken from its dictionary key.
        if (_helper.teamList == null)
        {
            _helper.teamList = new List<HelperInfo>();
            foreach (var kv in _helper.team)
            {
                kv.Value.role_id = kv.Key.ToInt();
                _helper.teamList.Add(kv.Value);
            }
        }
        // Slots up to the team size show that member's icon with its star and level; the rest are
        // hidden.
        for (int i = 0; i < RoleIcons.Length; ++i)
        {
            if (i < _helper.team.Count)
            {
                RoleIcons[i].SetActiveEx(true);
                var cfg = ConfigModel<RoleConfig>.Get(_helper.teamList[i].role_id);
                cfg.SetDefaultIcon(RoleIcons[i], _helper.teamList[i].star);
                RoleLevels[i].SetValues(_helper.teamList[i].level);
            }
            else
            {
                RoleIcons[i].SetActiveEx(false);
            }
        }

        BossNameLevel.SetValues(model.BossName, model.BossLevel);
        Damage.SetValues(_helper.blood);

        // Report is offered only on other players' records and enabled only while report is 0;
        // share shows only on the player's own record.
        ReportBtn.gameObject.SetActiveEx(helper.uid != PlayerModel.user_id);
        ReportBtn.SetEnabled(helper.report == 0);
        ShareBtn.gameObject.SetActiveEx(helper.uid == PlayerModel.user_id);
    }

    public void OnReportClick()
    {
        if (_helper.uid == PlayerModel.user_id || _helper.report == 1)
            return;

        // A count of zero or less stops the request and shows a message instead.
        if (MultyBossUser.User.reportTimes <= 0)
        {
            var str = TextConfig.Tr(10200088);
            TextChangedView.AddChangedAndShow(str);
            return;
        }

        MultyBossRequest.Report(_model.bossOid, _helper.uid, new Callback(() => {
            _helper.report = 1;
            ReportBtn.SetEnabled(false);
            var title = TextConfig.Tr(10101032);
            var max = ConfigModel<GameConfigConfig>.User.report_times;
            var now = MultyBossUser.User.reportTimes;
            // The alert names the helper, then shows the configured maximum and the current
            // reportTimes in red.
            var content = TextConfig.Tr(10102041, _helper.nickname) + "\n\n<color=red>" + TextConfig.Tr(10102042, max, now) + "</color>";

            AlertHelper.Open(AlertBtnType.Confirm, new string[] { title, content }, TextAnchor.MiddleCenter);
        }));
    }

    public void OnClickPlayerIcon()
    {
        // The player's own profile opens from local data; other players need a GetFriendInfo
        // request first, and the view opens in its callback.
        if (_helper.uid == PlayerModel.user_id)
        {
            Navigation.OpenViewAsync<FriendInfoView>(true, (ret) => 
            {
                (ret as FriendInfoView).SetModel(FriendInfoModel.GetSelfModel());
            });
        }
        else
        {
            FriendRequest.GetFriendInfo(_helper.uid, () => 
            {
                Navigation.OpenViewAsync<FriendInfoView>(true, (ret) => 
                {
                    (ret as FriendInfoView).SetModel(FriendInfoModel.CurrentFriend);
                });
            });
        }
    }

    public void OnShare()
	{
		var share = new ShareData ();
		share.type = ShareShowType.Text_Image;
		share.title = "";
        share.text = string.Format ("", new object[0]);
		
		ShareSDKHelp.I.ShareByCaptureScreen (share);
	}

    /// <summary>
    /// Fixed 660 by 140 size that MultyBossHistoryView returns for every row.
    /// </summary>
    public static Vector2 CellSize = new Vector2(660, 140);
}
