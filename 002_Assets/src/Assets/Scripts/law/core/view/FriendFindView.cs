/*
 * Runs a friend search dialog where the player picks ID or nickname mode, types, and confirms.
 * Confirming with blank or placeholder text asks for a recommend list; otherwise it sends a search
 * by name or ID through FriendRequest. The __Friend_ methods check how many results SearchList
 * holds. With fewer than three they fall back to recommendations and set IsGetRecommond, so
 * __Friend_Recommend opens FriendResultView only for a fetch this view started. Mode switches swap
 * two button sprites saved in Awake, and opening the view plays a short scale pop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FriendFindView : ViewController
{
    public InputField SearchInput;

    public UIImage IDImage;

    public UIImage NickNameImage;

    public Transform AniTrans;

    /// <summary>
    /// Starts in ID mode, matching the ID placeholder set in Awake, so SetIDSearch does nothing
    /// until nickname mode has been chosen once.
    /// </summary>
    private SearchType m_SearchType = SearchType.Id;

    private string IDInputTip;//ID输入框提示
    private string NickNameInputTip;//昵称输入框提示

    protected FriendDataModel mFriendDataModel;
    protected SpriteInfo[] mButtonSpriteInfos;

    /// <summary>
    /// Set whenever this view requests recommendations; __Friend_Recommend reads and clears it so a
    /// later call does not reopen the result view.
    /// </summary>
    bool IsGetRecommond;    // 是否拉取推荐列表

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    protected override void Awake()
    {
        base.Awake();
        mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
        IDInputTip = TextConfig.Tr(10102021);
        NickNameInputTip = TextConfig.Tr(10102020);
        SearchInput.placeholder.GetComponent<UIText>().text = IDInputTip;
        // Index 0 holds the nickname button's starting sprite and index 1 the ID button's. The
        // mode setters give the active mode's button index 1, so ID mode restores the starting
        // look and nickname mode swaps the two.
        mButtonSpriteInfos = new SpriteInfo[]
        {
            NickNameImage.spriteInfo.DeepClone(),
            IDImage.spriteInfo.DeepClone()
        };
    }
    public void OnClickConfirm()
    {
        string input = SearchInput.text;
        // Empty text, or text equal to either placeholder tip, is treated as no query: old search
        // results are cleared and recommendations are fetched instead.
        if (string.IsNullOrEmpty(input) || input.CompareTo(NickNameInputTip) == 0 || input.CompareTo(IDInputTip) == 0)
        {
            mFriendDataModel.SearchList.Clear();
            mFriendDataModel.searchType = SearchType.None;
            IsGetRecommond = true;
            FriendRequest.GetRecommendList();
        }
        else
        {
            if (m_SearchType == SearchType.NickName)
            {
                // searchType is stored on the model before the request so the data model knows
                // which kind of search it is serving.
                mFriendDataModel.searchType = SearchType.NickName;
                FriendRequest.GetSearchByName(input);
            }
            else if (m_SearchType == SearchType.Id)
            {
                if (string.IsNullOrEmpty(input))
                {
                    TextChangedView.AddChangedAndShow(TextConfig.Tr(10102021));
                    return;
                }
                mFriendDataModel.searchType = SearchType.Id;
                FriendRequest.GetSearchByID(input);
            }
        }
    }
    public void __Friend_SearchByUid()
    {
        // Too few hits (e.g. 2) trigger a recommend fetch whose result view opens from
        // __Friend_Recommend; three or more open FriendResultView directly.
        if (mFriendDataModel.SearchList.Count < 3)
        {
            IsGetRecommond = true;
            FriendRequest.GetRecommendList();
        }
        else
        {
            Navigation.OpenViewAsync<FriendResultView>();
        }
    }
    private void __Friend_SearchByName()
    {
        // Same threshold rule as __Friend_SearchByUid, applied to nickname searches.
        if (mFriendDataModel.SearchList.Count < 3)
        {
            IsGetRecommond = true;
            FriendRequest.GetRecommendList();
        }
        else
        {
            Navigation.OpenViewAsync<FriendResultView>();
        }
    }
    private void __Friend_Recommend()
    {
        // Opens the results only once per recommend request: the flag is cleared before the view
        // opens, so repeated calls without a new request do nothing.
        if (IsGetRecommond)
        {
            IsGetRecommond = false;
            Navigation.OpenViewAsync<FriendResultView>();
        }
    }

    public void SetIDSearch()
    {
        // Switching clears the old text and limits input to integers, because IDs are numeric.
        if (m_SearchType != SearchType.Id)
        {
            m_SearchType = SearchType.Id;
            SearchInput.text = string.Empty;
            SearchInput.contentType = InputField.ContentType.IntegerNumber;
            SearchInput.placeholder.GetComponent<UIText>().text = IDInputTip;
            IDImage.spriteInfo = mButtonSpriteInfos[1];
            NickNameImage.spriteInfo = mButtonSpriteInfos[0];
        }
    }

    public void SetNickNameSearch()
    {
        if (m_SearchType != SearchType.NickName)
        {
            m_SearchType = SearchType.NickName;
            SearchInput.text = string.Empty;
            // Nickname mode allows any characters, unlike the integer-only ID mode.
            SearchInput.contentType = InputField.ContentType.Standard;
            SearchInput.placeholder.GetComponent<UIText>().text = NickNameInputTip;
            IDImage.spriteInfo = mButtonSpriteInfos[0];
            NickNameImage.spriteInfo = mButtonSpriteInfos[1];
        }
    }
    #region function
    public void OnViewOpenBegan()
    {        
        // Scales the panel up to 1.1 over 0.1s, then back to 1 over 0.08s for a pop-in effect.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(()=> 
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
    #endregion
}
