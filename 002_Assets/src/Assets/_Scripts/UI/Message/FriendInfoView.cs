/*
 * Shows a player profile panel for either the local player or another user, driven by the
 * FriendInfoModel given to SetModel, which must run before RefreshUI because RefreshUI reads
 * mModel without a null check. SetModel switches between the self layout (edit icons, self status,
 * helper controls) and the other-user layout (action buttons, friend status). RefreshUI fills
 * names, level, relation badge, experience bar, town info, signature and trump icons, and finishes
 * by relabeling the follow and block buttons. The follow, block, nickname and signature actions
 * send requests through FriendRequest or PlayerRequest, and the parameterless methods named after
 * friend and user events each just call RefreshUI to redraw.
 */
using AVG;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FriendInfoView : ViewController
{
	public  UIImage          RoleCV;
	public   AVG.Live2DRole Role;
	public   Transform       AniTrans;
	public   VELDEBEXInputField   PlayerName;

	[Space(5f)]
	public  UIText     PlayerLevel;
	public  UIText     PlayerID;
	public  GameObject FriendStatus;
	public  GameObject SelfStatus;
	public  UIImage    RelationIcon;
	public  UIText     RelationText;
	public  UIText     FriendLogin;
	public  RectTransform PlayerProgress;
	public  UIText        ExperienceValue;
	public  UIText        FullLevel;
	public  UIText     VELDEBEXName;
	public  UIText     VELDEBEXLevel;

	[Space(5f)]
	public VELDEBEXButton Enter;
	public GameObject[] EditIcon;
	public VELDEBEXButton Chat;
	public  GameObject messageRedDot;
	public VELDEBEXInputField Signal;
	public UIText BlackText;
	public UIText ConcernedText;
	public GameObject BtnsGo;
	public GameObject HelperGo;

	public GameObject BtnSwitchAccount;
	public TeamTrumpIcon[] TeamTrumpIcon;

	/// <summary>
	/// Fetched once in Awake; SetConcerned and SetBlack read its follow and block counts and limits
	/// before sending a request.
	/// </summary>
	protected FriendDataModel mFriendDataModel;
	private FriendInfoModel mModel;

	public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }
	public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }
	public override string ViewNameStr
	{
		get
		{
			// Picks one of three title keys: one while no model is set, one when the model is the
			// local player, and one for any other user.
			return mModel == null ? "#$1c2222bd$#" : mModel.user_id == PlayerModel.user_id ? "#$1c4a8cb5$#" : "#$1c4d2fbb$#";
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		mFriendDataModel = ModelMgr.GetInstance ().GetModel<FriendDataModel> ();
		// Hooks per-character validation on the signature field so that typing stops at MaxLimit.
		Signal.onValidateInput = _OnValidateInput;
	}

    protected const int MaxLimit = 40;//签名最多40个文字
    char _OnValidateInput(string text, int charIndex, char addedChar)
    {
        // Measures the current text plus the new character, so with 40 characters already present
        // the 41st is refused; returning '\0' makes the input field drop the character, and a
        // toast is shown instead.
        if ((text + addedChar).Length > MaxLimit)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200115));
            return '\0';
        }
        return addedChar;
    }

	public void SetModel (FriendInfoModel model)
	{
		mModel = model;
		RoleCV.SetScaleEx(mModel.user_id != PlayerModel.user_id);
		if (mModel.user_id == PlayerModel.user_id) {
            // The switch-account button is hidden in both layouts.
            BtnSwitchAccount.SetActiveEx(false);
            HelperGo.SetActiveEx (true);
			BtnsGo.SetActiveEx (false);
			foreach(var go in EditIcon)
			{
				go.SetActiveEx (true);
			}
			FriendStatus.SetActiveEx (false);
			SelfStatus.SetActiveEx (true);
		}
		else {
            BtnSwitchAccount.SetActiveEx(false);
            HelperGo.SetActiveEx (false);
			BtnsGo.SetActiveEx (true);
			foreach(var go in EditIcon)
			{
				go.SetActiveEx (false);
			}
			FriendStatus.SetActiveEx (true);
			SelfStatus.SetActiveEx (false);
		}
	}

	public override void RefreshUI ()
	{
		base.RefreshUI ();

		// For the local player the model is replaced with the result of
		// FriendInfoModel.GetSelfModel() on every refresh, instead of reusing the instance given
		// to SetModel.
		if (mModel.user_id == PlayerModel.user_id) {
			mModel = FriendInfoModel.GetSelfModel ();
		}

        PlayerName.text = mModel.nickname;
        PlayerID.SetText(mModel.uid_code);
        PlayerLevel.SetText(TextConfig.Tr(11300001), mModel.level);

        RelationIcon.enabled = mModel.HasRelationIcon;
        RelationIcon.spriteInfo = mModel.GetRelationIcon();
        RelationIcon.SetNativeSize();
        RelationText.text = mModel.GetFriendDes();

        FriendLogin.SetText(GameTimeTool.GetLoginTime(mModel.LoginTime));
        // The bar reads the local player's experience, not mModel's: exp 30 and exp_next 120 give
        // an anchorMax.x of 0.25, and Clamp01 keeps the bar full rather than overflowing if exp
        // exceeds exp_next.
        PlayerProgress.anchorMax = new Vector2(Mathf.Clamp01(PlayerModel.exp / (float)PlayerModel.exp_next), 1);
        ExperienceValue.SetText(PlayerModel.GetNextUpgradeNeedExp);
        FullLevel.SetText(TextConfig.Tr(11900026));
        // At the highest level the parent of the next-level text is hidden and the full-level
        // label shown; below it, the reverse.
        ExperienceValue.transform.parent.SetActiveEx(!PlayerModel.IsHighestLevel);
        FullLevel.SetActiveEx(PlayerModel.IsHighestLevel);

        VELDEBEXName.SetText(mModel.town_name);
        VELDEBEXLevel.SetText(TextConfig.Tr(11300001), mModel.town_level);
        Signal.text = mModel.summary;

        RoleCV.SetScaleEx (mModel.user_id != PlayerModel.user_id);

        #region leave RedDot
        
        // The own helper is drawn as Live2D on the navigation background at offset -284, and the
        // message red dot is shown and triggered; another user's helper becomes a static image in
        // RoleCV and the dot is hidden.
        if (mModel.user_id == PlayerModel.user_id)
        {
            ViewController.Navigation.Bg.SetLive2d(ConfigModel<SkinConfig>.Get(mModel.helper.helper_id, true), mModel.helper.star, -284f);
            messageRedDot.SetActiveEx(true);
            ModelMgr.GetInstance().GetModel<RedDotDataModel>().TriggerMessage();
        }
        else
        {
            BookHelper.SetCharactorImage(RoleCV, mModel.helper.helper_id, mModel.helper.star);
            messageRedDot.SetActiveEx(false);
        }
        #endregion

        //set trump
        var trumpdata = mModel.ElementTrumps;
        // Indexes TeamTrumpIcon with the same index as ElementTrumps, so the icon array needs at
        // least as many entries as the model has trumps; the flag tells each icon whether it
        // belongs to the local player.
        for (int i = 0, length = trumpdata.Length; i < length; i++)
        {
            TeamTrumpIcon[i].SetFriendTrump(trumpdata[i], mModel.user_id == PlayerModel.user_id);
        }
        
        // Runs last, so the button labels reflect the relation of the model that was just drawn.
        UpdateRelationState();
    }

	public void OnEditorNickName()
	{
        // Makes the name text clickable only while editing; OnEditorNickNameEnd turns it off
        // again.
        PlayerName.textComponent.raycastTarget = true;
		PlayerName.Select(); 
	}

	public void OnEditorNickNameEnd(string nickname)
	{
        PlayerName.textComponent.raycastTarget = false;
		// Sends a request only when the name changed, with masked words replaced first; the panel
		// redraws later through __Auth_SetNickname.
		if (nickname != mModel.nickname) {
            PlayerRequest.ChangeNickName (MaskWordTool.ReplaceMaskWord (nickname));
		}
	}
	//关注
	public void SetConcerned()
	{
		// For a user in the own block list, a confirmation dialog comes first, and confirming
		// follows with InMyBlack passed as the current relation.
		if (mModel.relation == FriendRelation.InMyBlack) {
			AudioPlayer.PlayUIClick("Sound/ui/button002");
			AlertHelper.Open(11200001, OnConfirmConcernedFromBlack);
            return;
        }

        if (mModel.relation == FriendRelation.All || mModel.relation == FriendRelation.Follow) {
			AudioPlayer.PlayUIClick("Sound/ui/button012");
            FriendRequest.UnFollow(mModel);
		}
		else {
			AudioPlayer.PlayUIClick("Sound/ui/button006");
			// With FollowMaxNum 100 and FollowCount 100, a toast is shown and no follow request is
			// sent.
			if (mFriendDataModel.FollowMaxNum <= mFriendDataModel.FollowCount)
			{
				TextChangedView.AddChangedAndShow(TextConfig.Tr(10200028));
				return;
			}
            FriendRequest.SetFollow(mModel);
		}
	}

	private void OnConfirmConcernedFromBlack()
	{
		FriendRequest.SetFollow(mModel, FriendRelation.InMyBlack);
	}

	public void SetBlack()
	{
		// Toggles blocking, refusing a new block once BlackCount has reached BlackMaxNum.
		if (mModel.relation != FriendRelation.InMyBlack) {
			AudioPlayer.PlayUIClick ("Sound/ui/button006");
			if (mFriendDataModel.BlackMaxNum <= mFriendDataModel.BlackCount) {
				TextChangedView.AddChangedAndShow (TextConfig.Tr (11200001));
				return;
			}
            FriendRequest.SetBlack(mModel);
        }
        else {
			AudioPlayer.PlayUIClick("Sound/ui/button012");
            FriendRequest.UnBlack(mModel);
		}
	}

	public void OnEnter()
	{
		// Does nothing until SetModel has supplied a model.
		if (mModel == null) return;
        VELDEBEXTownHelper.JumpToTown(mModel.user_id, mModel.nickname, mModel.relation, TownNavigationState.MainToFriendTown, null);
    }

    public void OnChat()
	{
		// Chat is refused with a named message if either side has blocked the other.
		if (mModel.relation == FriendRelation.InMyBlack) {
			TextChangedView.AddChangedAndShow (TextConfig.Tr(10200091, mModel.nickname));
            return;
        }

        if (mModel.relation == FriendRelation.InOtherBlack) {
			TextChangedView.AddChangedAndShow (TextConfig.Tr(10200092, mModel.nickname));
            return;
        }

        MessageBoardModel.LeaveMessage.GetData(mModel.helper, () =>
        {
            // The callback exits early unless the board data finished updating, so the board opens
            // only with complete data.
            if (!MessageBoardModel.LeaveMessage.IsUpdateDataComplete)
                return;
            
            if (mModel.helper.uid == PlayerModel.user_id)//for loacal red
            {
                // Viewing one's own board clears the local message red-dot count to 0.
                ModelMgr.GetInstance().GetModel<RedDotDataModel>().SetBindablePropertyValue(RedDotMold.Message, 0);
            }
            
            ViewController.Navigation.OpenViewAsync<MessageBoardView>(true, (ret) =>
            {
                (ret as MessageBoardView).SetModel(MessageBoardModel.LeaveMessage);
            });
        });
	}

	public void OnSort()
	{

	}

    /// <summary>
    /// Like the other event-named handlers below, it redraws the whole panel from mModel and reads
    /// no event data.
    /// </summary>
    private void __Friend_UnFollow()
    {
        RefreshUI();
    }

    private void __Friend_FansList()
    {
        RefreshUI();
    }

    private void __Friend_BlackList()
    {
        RefreshUI();
    }

    private void __Friend_SearchByUid()
    {
        RefreshUI();
    }

    private void __Friend_Follow()
    {
        RefreshUI();
    }

    private void __Friend_Black()
    {
        RefreshUI();
    }

    private void __Friend_UnBlack()
    {
        RefreshUI();
    }

    private void __Friend_FollowList()
    {
        RefreshUI();
    }

    public void __Friend_ForceFollow()
    {
        RefreshUI();
    }
    public void OnViewOpenBegan()
    {
        // Pop-in effect: scales to 1.1 over 0.1 s, then back to 1 over 0.08 s once the first tween
        // completes.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });

    }

    public void OnViewOpenEnded()
    {
    }

    public void OnViewCloseBegan()
    {

    }

    public void OnViewCloseEnded()
    {
    }

    private void OnClickTeamTrumpIcon(object o)
    {
        // The argument is expected to be a TeamTrumpIcon whose Index selects the entry in
        // ElementTrumps; an empty slot is ignored.
        TeamTrumpIcon Icon = o as TeamTrumpIcon;
        int index = Icon.Index;
        var trump = mModel.ElementTrumps[index];
        if (trump == null)
        {
            return;
        }
        if (mModel.user_id == PlayerModel.user_id)
        {
            // Own trumps open the trump list on tab index 3; another user's trump opens its config
            // info view.
            ViewController.Navigation.OpenViewAsync<TrumpListView>(true, (ret) =>
            {
                var trumpListView = ret as TrumpListView;
                trumpListView.TagHeader.TabIndex = 3;
            });

        }
        else
        {
            trump.Config.OpenInfoView();
        }
    }

    private void UpdateRelationState()
    {
        // Only InMyBlack changes the block label; Follow and All share one follow label, while
        // None, Fans and InOtherBlack share the other.
        switch (mModel.relation)
        {
            case FriendRelation.None:
                BlackText.text = TextConfig.Tr(11200009);
                ConcernedText.text =    TextConfig.Tr(11200004);
                break;
            case FriendRelation.Follow:
                BlackText.text = TextConfig.Tr(11200009);
                ConcernedText.text =    TextConfig.Tr(11200010);
                break;
            case FriendRelation.Fans:
                BlackText.text = TextConfig.Tr(11200009);
                ConcernedText.text =    TextConfig.Tr(11200004);
                break;
            case FriendRelation.All:
                BlackText.text = TextConfig.Tr(11200009);
                ConcernedText.text =    TextConfig.Tr(11200010);
                break;
            case FriendRelation.InMyBlack:
                BlackText.text = TextConfig.Tr(11200011);
                ConcernedText.text =    TextConfig.Tr(11200004);
                break;
            case FriendRelation.InOtherBlack:
                BlackText.text = TextConfig.Tr(11200009);
                ConcernedText.text =    TextConfig.Tr(11200004);
                break;
        }
    }

    public void OnEditSignal()
	{
        Signal.textComponent.raycastTarget = true;
        Signal.Select();
	}
	
	public void OnEditSignalEnd(string str)
	{
        Signal.textComponent.raycastTarget = false;
		// Compares against the local player's stored summary, not mModel.summary, and masks words
		// before sending; the redraw comes through __User_SetSummary.
		if (str != PlayerModel.summary)
        {
	        string headstr=MaskWordTool.ReplaceMaskWord(str);
	        PlayerRequest.SetSummary(headstr);
        }
    }

    public void OnShare()
    {
        ShareData data = new ShareData();
        data.type = ShareShowType.Text_Image;
        data.title = "#$1c4a8cb5$#";
        data.text = string.Format("#$4223e990$#");
        // Shares a capture of the screen together with the text-and-image data set above.
        ShareSDKHelp.I.ShareByCaptureScreen(data);

    }

    public void ShowFullPic()
    {
        if (mModel.user_id == PlayerModel.user_id)
        {
            // For the local player the full view needs both the skin config for helper_id and the
            // role model looked up by that skin's role_id as a string; other users pass their
            // helper struct directly.
            var skinmodel = ConfigModel<SkinConfig>.Get(mModel.helper.helper_id, true);
            var helper = UserModel<RoleModel, RoleConfig>.Get(skinmodel.role_id.ToString());
            ViewController.Navigation.OpenViewAsync<RoleFullView>(false, (ret) =>
            {
                (ret as RoleFullView).SetSkin(helper, skinmodel);
            });
        }
        else {
            ViewController.Navigation.OpenViewAsync<RoleFullView>(false, (ret) =>
            {
                (ret as RoleFullView).SetHelper(mModel.helper);
            });
        }
    }

	public void ChangeHelper()
	{
		// Opens the role list in helper-selection mode.
		ViewController.Navigation.OpenViewAsync<RoleListView>(true, (ret) => 
			{
				(ret as RoleListView).SetViewFor(RoleViewFor.Helper);
			});
	}

    public void OnSwitchAccountClick()
    {
        LanraLorHelper.SwitchAccount();
    }

    void __Auth_SetNickname()
    {
        RefreshUI();
    }

    void __User_SetSummary()
    {
        RefreshUI();
    }

}
