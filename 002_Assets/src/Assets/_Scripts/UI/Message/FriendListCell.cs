/*
 * Renders one row of a friend table for a FriendModel on a given page (followed, fans, blocked or
 * search) and routes the row's confirm button to the action that page needs. SetModel must run
 * first: it stores the model and page, fills avatar, name, level, login time, signature and
 * relation badge, and picks the button label. The click handlers read that stored model and page;
 * the batch flags on FriendDataModel turn a click into a cell selection, and its follow count and
 * limit gate new follows.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendListCell : TableViewCell
{
    /// <summary>
    /// The tall size is a static field; the normal 155-high size is a property that builds a new
    /// vector on each read.
    /// </summary>
    public static Vector2 BigCellSize = new Vector2(727f, 240f);

    public UIImage TrumpIcon;
    public UIImage RoleIcon;
    public UIText PlayerName;
    public UIText PlayerLevel;
    public UIText LoginTime;
    public UIText PersonalizedSignature;

    public UIImage FriengType;
    public UIImage FriendDes;
    public UIText FriendRelationDes;

    public UIText ConfirmText;
    public VELDEBEXButton ConfirmBtn;

    public GameObject SelectGo;
    public FriendViewPage PageIndex;

    private FriendModel _model;

    public static Vector2 CellSize { get { return new Vector2(727f, 155f); } }

    protected FriendDataModel mFriendDataModel;

    void Awake()
    {
        mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
    }

    public void SetModel(FriendModel model, FriendViewPage page, bool isSelect)
    {
        _model = model;
        PageIndex = page;
        SetHelper(model.Helper);

        PlayerName.text = model.nickname;
        PlayerLevel.text = string.Format(TextConfig.Tr(11300001), model.level);
        LoginTime.text = GameTimeTool.GetLoginTime(model.last_logintime);

        if (PersonalizedSignature != null)
        {
            PersonalizedSignature.text = model.summary;
        }

        // Chooses the label from FriendStringConst.FriendTexts: 1 when the row is already followed
        // (Concerned page, All on Fans, All or Follow on LookFor), 2 on the Black page, otherwise
        // 0; a Fans-page row with relation Fans gets 0.
        int confirmIndex = 0;

        switch (PageIndex)
        {
            case FriendViewPage.Concerned:
                confirmIndex = 1;
                break;
            case FriendViewPage.Fans:
                if (model.Relation == FriendRelation.All)
                {
                    confirmIndex = 1;
                }
                else
                {
                    confirmIndex = 0;
                }
                break;
            case FriendViewPage.Black:
                confirmIndex = 2;
                break;
            case FriendViewPage.LookFor:
                if (model.Relation == FriendRelation.All || model.Relation == FriendRelation.Follow)
                    confirmIndex = 1;
                else
                    confirmIndex = 0;
                break;
        }

        ConfirmText.text = FriendStringConst.FriendTexts[confirmIndex];
        // The button is disabled on the player's own row.
        ConfirmBtn.SetEnabled(_model.user_id != PlayerModel.user_id);

        // The relation badge is hidden for None and InOtherBlack, and the description is wrapped
        // in square brackets.
        FriendDes.gameObject.SetActiveEx(_model.Relation != FriendRelation.None && _model.Relation != FriendRelation.InOtherBlack);
        FriendDes.spriteInfo = _model.GetRelationIcon();
        FriendDes.SetNativeSize();
        FriendRelationDes.SetText("[{0}]",_model.GetFriendDes());

        OnFriendSelected(isSelect);
    }

    public void SetTrump(int trumpid)
    {
        if (trumpid == 0)
        {
            TrumpIcon.enabled = false;
        }

        // A trump id with no config hides the icon; a found config shows its icon at native size.
        var tc = ConfigModel<TrumpConfig>.Get(trumpid, true);
        if (tc == null)
        {
            TrumpIcon.enabled = false;
        }
        else
        {
            TrumpIcon.enabled = true;
            TrumpIcon.spriteInfo = tc.GetIcon();
            TrumpIcon.SetNativeSize();
        }
    }

    public void SetHelper(UserStruct user)
    {
        // A missing skin config hides the avatar; otherwise the icon matches the helper's star
        // level.
        var sc = ConfigModel<SkinConfig>.Get(user.helper_id, true);
        if (sc == null)
        {
            RoleIcon.enabled = false;
        }
        else
        {
            RoleIcon.enabled = true;
            RoleIcon.spriteInfo = sc.GetIcon(user.star);
        }
    }

    public void OnFriendSelected(bool v)
    {
        // Toggles the highlight only when its state actually changes.
        if (SelectGo.activeSelf != v)
        {
            SelectGo.SetActiveEx(v);
        }
    }

    public void OnClickConfirm()
    {
        // Page values other than these four do nothing.
        switch (PageIndex)
        {
            case FriendViewPage.Concerned:
                OnClickConcerned();
                break;
            case FriendViewPage.Fans:
                OnClickFans();
                break;
            case FriendViewPage.Black:
                OnClickBlack();
                break;
            case FriendViewPage.LookFor:
                OnClickLookFor();
                break;
        }
    }

    public void OnClickConcerned()
    {
        // In batch mode a click selects the row through OnCellClick instead of unfollowing.
        if (mFriendDataModel.FollowBatch)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            this.OnCellClick();
            return;
        }
        FriendRequest.UnFollow(_model);
        AudioPlayer.PlayUIClick("Sound/ui/button012");
    }

    public void OnClickFans()
    {
        // Own row shows a message; batch mode selects; relation Fans exactly follows, subject to
        // the follow limit; any other relation, such as All, unfollows.
        if(_model.user_id == PlayerModel.user_id)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200035));
            return;
        }
        if (mFriendDataModel.FansBatch)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            this.OnCellClick();
            return;
        }
        if (_model.Relation == FriendRelation.Fans)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button006");
            if (mFriendDataModel.FollowMaxNum <= mFriendDataModel.FollowCount)
            {
                TextChangedView.AddChangedAndShow(TextConfig.Tr(10200028));
                return;
            }
            FriendRequest.SetFollow(_model);
        }
        else
        {
            AudioPlayer.PlayUIClick("Sound/ui/button012");
            FriendRequest.UnFollow(_model);
        }
    }

    public void OnClickBlack()
    {
        // In batch mode the click selects the row instead of unblocking.
        if (mFriendDataModel.BlackBatch)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button001");
            this.OnCellClick();
            return;
        }
        FriendRequest.UnBlack(_model);
        AudioPlayer.PlayUIClick("Sound/ui/button012");
    }

    public void OnClickLookFor()
    {
        // Same follow toggle as FriendInfoView.SetConcerned, without the blocked-user
        // confirmation.
        if (_model.Relation == FriendRelation.All ||_model.Relation == FriendRelation.Follow)
        {
            AudioPlayer.PlayUIClick("Sound/ui/button012");
            FriendRequest.UnFollow(_model);
        }
        else
        {
            AudioPlayer.PlayUIClick("Sound/ui/button006");
            if (mFriendDataModel.FollowMaxNum <= mFriendDataModel.FollowCount)
            {
                TextChangedView.AddChangedAndShow(TextConfig.Tr(10200028));
                return;
            }
            FriendRequest.SetFollow(_model);
        }
    }

    public void OnDetail()
    {

        // The own row opens FriendInfoView directly with the self model; other rows only request
        // that user's info, with no callback.
        if (_model.user_id == PlayerModel.user_id)
        {
            Utils.LogError("好友出BUG了");

            ViewController.Navigation.OpenViewAsync<FriendInfoView>(true, (ret) =>
                {
                    (ret as FriendInfoView).SetModel(FriendInfoModel.GetSelfModel());
                });
        }
        else {
            FriendRequest.GetFriendInfo(_model.user_id, null);
        }

    }

    public void RefreshFriend()
    {
        // Requests the recommended-friends list.
        FriendRequest.GetRecommendList();
    }
}
