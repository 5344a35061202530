/*
 * Dialog that lists friend search results followed by recommended players, acting as the data
 * source for a TableViewController. RefreshUI rebuilds mModels from FriendDataModel and reloads
 * the table. The cell callbacks read mModels by index, where null means no match and
 * mRecommendStart marks the first recommended entry. Friend event handlers either rebuild the list
 * or only reload it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 好友查找结果：查到的玩家，不足3个时接着显示推荐的玩家
/// </summary>
public class FriendResultView : ViewController, ITableViewDataSource
{
    public TableViewController Table;
    public Transform AniTrans;

    protected FriendDataModel mFriendDataModel;

    private List<FriendModel> mModels = new List<FriendModel>();
    private int mRecommendStart = -1;   //推荐列表开始的位置，该格显示刷新按钮

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    protected override void Awake()
    {
        base.Awake();
        mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        SetModels();
        Table.Reload();
    }

    private void SetModels()
    {
        mModels.Clear();
        // A search with no hits adds one null entry, drawn as the not-found cell; SearchType.None
        // adds no search rows at all.
        if (mFriendDataModel.searchType != SearchType.None)
        {
            if (mFriendDataModel.SearchList.Count == 0)
            {
                mModels.Add(null);  //没有找到
            }
            else
            {
                mModels.AddRange(mFriendDataModel.SearchList);
            }
        }
        mRecommendStart = -1;
        // Recommendations follow when there are fewer than 3 search hits; e.g. 1 hit gives [hit,
        // rec0, rec1…] with mRecommendStart 1, and a failed search gives [null, rec0…] with
        // mRecommendStart 1.
        if (mFriendDataModel.SearchList.Count < 3 && mFriendDataModel.RecommendList.Count > 0)
        {
            mRecommendStart = mModels.Count;
            mModels.AddRange(mFriendDataModel.RecommendList);
        }
    }

    #region ITableViewDataSource
    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return index == mRecommendStart ? FriendSearchIcon.BigCellSize : FriendSearchIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mModels.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as FriendSearchIcon).SetModel(mModels[cell.Index], FriendViewPage.LookFor, cell.Index == mRecommendStart);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        // The not-found placeholder has no model to open.
        if (mModels[cell.Index] != null)
        {
            (cell as FriendSearchIcon).OnDetail();
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
    #endregion

    private void __Friend_Recommend()
    {
        RefreshUI();
    }

    /// <summary>
    /// Follow-state changes only redraw the cells, and mModels is not rebuilt.
    /// </summary>
    private void __Friend_Follow()
    {
        Table.Reload();
    }

    private void __Friend_UnFollow()
    {
        Table.Reload();
    }

    private void __Friend_UnBlack()
    {
        Table.Reload();
    }

    public void OnViewOpenBegan()
    {
        // Opening pop: the view scales up to 1.1 over 0.1s, then back to 1 over 0.08s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
    }
}
