/*
 * Table cell that shows one user in the friend lists and turns its single confirm button into the
 * action that fits the current page. SetModel must run first: it stores the model and page that
 * the click handlers later read, swaps the info panel for the empty-list tip, and picks both the
 * button label and the relation badge. OnClickConfirm routes by the stored page to a per-page
 * handler. That handler either defers to the cell click while the matching batch flag on the
 * shared FriendDataModel is set, or sends a follow, unfollow or unblacklist request through
 * FriendRequest.
 */
using UnityEngine;

public class FriendSearchIcon : TableViewCell
{
    public UIImage TrumpIcon;
    public UIImage RoleIcon;
    public UIText PlayerName;
    public UIText PlayerLevel;
    public UIText LoginTime;
    public UIText PersonalizedSignature;
    public UIImage FriengType;
    public UIImage FriendDes;
    public UIText ConfirmText;
    public VELDEBEXButton ConfirmBtn;
    public GameObject InfoGo;
    public GameObject RefreshGo;
    public GameObject NoBodyTip;

    /// <summary>
    /// Both sizes share the 727 width and differ only in height, 240 against 162.
    /// </summary>
    public static Vector2 BigCellSize = new Vector2(727, 240);
    public static Vector2 CellSize
    {
        get { return new Vector2(727, 162); }
    }

    /// <summary>
    /// Set by SetModel and read by OnClickConfirm to choose the per-page handler.
    /// </summary>
    public FriendViewPage PageIndex;

    /// <summary>
    /// Stays at its previous value when SetModel receives null; the click handlers dereference it.
    /// </summary>
    private FriendModel _model;

    protected FriendDataModel mFriendDataModel;

    protected void Awake()
    {
        // Fetched once; the batch flags and the follow count and limit are read from this shared
        // model on every click.
        mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
    }

    public void SetModel(FriendModel model, FriendViewPage page, bool needRefresh)
    {
        // Each toggle is guarded by an activeSelf check, so SetActiveEx runs only when the state
        // actually changes.
        if (RefreshGo.activeSelf != needRefresh)
        {
            RefreshGo.SetActiveEx(needRefresh);
        }

        // A null model means an empty list: the info block is hidden, the tip is shown, and the
        // method returns before _model or PageIndex are touched.
        if (model == null)
        {
            if (InfoGo.activeSelf)
            {
                InfoGo.SetActiveEx(false);
            }
            if (!NoBodyTip.activeSelf)
            {
                NoBodyTip.SetActiveEx(true);
            }
            
            return;
        }
        if (!InfoGo.activeSelf)
        {
            InfoGo.SetActiveEx(true);
        }
        if (NoBodyTip.activeSelf)
        {
            NoBodyTip.SetActiveEx(false);
        }

        _model = model;
        this.PageIndex = page;
        SetHelper(model.Helper);
        PlayerName.text = model.nickname;
        // The level label is a localized prefix followed by the raw level number.
        PlayerLevel.text = TextConfig.Tr(10000005) + model.level;
        LoginTime.text = GameTimeTool.GetLoginTime(model.last_logintime);
        // The signature field may be left unassigned on some cells, so it is only written when
        // present.
        if(PersonalizedSignature != null)
        {
            PersonalizedSignature.text = model.summary;
        }
        //  状态说明
        int textIndex = 0;
        // Label index per page: Concerned is always 1 and Black is always 2. Fans gives 1 only for
        // a mutual relation (All). LookFor gives 1 when the player already follows (All or
        // Follow). Any other page keeps 0. For example, a Fans-page user whose Relation is Fans
        // gets index 0.
        switch (this.PageIndex)
        {
            case FriendViewPage.Concerned:
                textIndex = 1;
                break;
            case FriendViewPage.Fans:
                if (model.Relation == FriendRelation.All)
                {
                    textIndex = 1;
                }
                else textIndex = 0;
                break;
            case FriendViewPage.Black:
                textIndex = 2;
                break;
            case FriendViewPage.LookFor:
                if (model.Relation == FriendRelation.All || model.Relation == FriendRelation.Follow)
                {
                    textIndex = 1;
                }
                else textIndex = 0;
                break;
            default:
                break;
        }
        // textIndex is 0, 1 or 2 here, so FriendTexts needs at least three entries.
        ConfirmText.text = FriendStringConst.FriendTexts[textIndex];

        // The confirm button is disabled on the player's own entry.
        ConfirmBtn.SetEnabled(_model.user_id != PlayerModel.user_id);

        // Cells are reused, so the badge is re-shown first; None and InOtherBlack then hide it
        // again, and the other listed relations swap in their sprite.
        FriendDes.gameObject.SetActiveEx(true);
        switch (_model.Relation)
        {
            case FriendRelation.None:
                FriendDes.gameObject.SetActiveEx(false);
                break;
            case FriendRelation.Follow:
                FriendDes.spriteInfo = GameImageTool.GetGuanZhuIcon();
                break;
            case FriendRelation.Fans:
                FriendDes.spriteInfo = GameImageTool.GetFenSiIcon();
                break;
            case FriendRelation.All:
                FriendDes.spriteInfo = GameImageTool.GetHuXiangGuanZhuIcon();
                break;
            case FriendRelation.InMyBlack:
                FriendDes.spriteInfo = GameImageTool.GetHeiMingDanIcon();
                break;
            case FriendRelation.InOtherBlack:
                FriendDes.gameObject.SetActiveEx(false);
                break;
        }
        // Resizes the badge to whichever sprite it now holds.
        FriendDes.SetNativeSize();
    }

    /// <summary>
    /// Hides TrumpIcon when TrumpConfig has no entry for trumpid; otherwise it shows that config's
    /// icon at its native size.
    /// </summary>
    public void SetTrump(int trumpid)
    {
        if (trumpid == 0)
        {
            TrumpIcon.enabled = false;
        }
        var trump = ConfigModel<TrumpConfig>.Get(trumpid);
        if (trump == null)
        {
            TrumpIcon.enabled = false;
        }
        else
        {
            TrumpIcon.enabled = true;
            TrumpIcon.spriteInfo = trump.GetIcon();
            TrumpIcon.SetNativeSize();
        }
    }
    /// <summary>
    /// Looks up the helper's skin by helper_id and picks the icon variant by user.star; a missing
    /// skin hides RoleIcon.
    /// </summary>
    public void SetHelper(UserStruct user)
    {
        var role = ConfigModel<SkinConfig>.Get(user.helper_id);
        if (role == null)
        {
            RoleIcon.enabled = false;
        }
        else
        {
            RoleIcon.enabled = true;
            RoleIcon.spriteInfo = role.GetIcon(user.star);
        }
    }

    /// <summary>
    /// Page values other than the four listed fall through and do nothing.
    /// </summary>
    public void OnClickConfirm()
    {
        switch (this.PageIndex)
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
        // In follow batch mode, a click selects the cell through OnCellClick instead of
        // unfollowing at once.
        if (mFriendDataModel.FollowBatch)
        {
            OnCellClick();
        }
        else FriendRequest.UnFollow(_model);
    }


    public void OnClickFans()
    {
        // On the player's own entry, a message is shown and no request is sent.
        if (_model.user_id == PlayerModel.user_id)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200035));
            return;
        }
        if (mFriendDataModel.FansBatch)
        {
            OnCellClick();
        }
        else
        {
            // None or Fans means the player does not follow this user yet, so the click follows;
            // otherwise it unfollows.
            if (_model.Relation == FriendRelation.None || _model.Relation == FriendRelation.Fans)
            {
                // A follow is refused once FollowCount reaches FollowMaxNum. For example, with a
                // limit of 100 and 100 follows, the message is shown and no request goes out.
                if (mFriendDataModel.FollowMaxNum <= mFriendDataModel.FollowCount)
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(10200028));
                    return;
                }
                FriendRequest.SetFollow(_model);
            }
            else
            {
                FriendRequest.UnFollow(_model);
            }
        }
    }

    public void OnClickBlack()
    {
        if (mFriendDataModel.BlackBatch)
        {
            OnCellClick();
        }
        else FriendRequest.UnBlack(_model);
    }

    /// <summary>
    /// The search page has no batch mode; the click toggles follow directly, with the same
    /// follow-limit check as the fans page.
    /// </summary>
    public void OnClickLookFor()
    {
        if (_model.Relation == FriendRelation.All || _model.Relation == FriendRelation.Follow)
        {
            FriendRequest.UnFollow(_model);
        }
        else
        {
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
        // The player's own entry opens the info view straight from the local self model, with no
        // server request.
        if (_model.user_id == PlayerModel.user_id)
        {
            Utils.LogError("好友出BUG了");
            ViewController.Navigation.OpenViewAsync<FriendInfoView>(true, 
            ret =>
            {
                (ret as FriendInfoView).SetModel(FriendInfoModel.GetSelfModel());
            });
        }
        else
        {
            // Other users' details come from a request by user_id, not from the cell's model.
            FriendRequest.GetFriendInfo(_model.user_id);
        }
    }

    public void RefreshFriend()
    {
        // Backs the refresh control that SetModel shows when needRefresh is true.
        FriendRequest.GetRecommendList();
    }
}
