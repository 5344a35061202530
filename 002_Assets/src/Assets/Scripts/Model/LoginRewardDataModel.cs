using System.Collections.Generic;
using LitJson;

/// <summary>
/// 登入奖励：待展示的各页
/// </summary>
public class LoginRewardDataModel : BaseDataModel
{
    private List<LoginRewardPage> mPages = new List<LoginRewardPage>();

    public LoginRewardOpenState openState;

    /// <summary>
    /// 主界面已经弹出过登入奖励
    /// </summary>
    public bool homeLoginIsOpened;

    /// <summary>
    /// 登入、心跳返回的user_daily：今天新领到的登入奖励
    /// </summary>
    public void Init(JsonData user_daily)
    {
        SetPages(user_daily, LoginRewardOpenState.Normal);
        if (mPages.Count > 0)
        {
            homeLoginIsOpened = false;
        }
    }

    /// <summary>
    /// 主动查看时返回的登入奖励，今天的已经领过
    /// </summary>
    public void SetLookOver(JsonData user_daily)
    {
        SetPages(user_daily, LoginRewardOpenState.LookOver);
    }

    private void SetPages(JsonData user_daily, LoginRewardOpenState state)
    {
        openState = state;
        mPages.Clear();
        foreach (JsonData data in user_daily.ToArray())
        {
            mPages.Add(new LoginRewardPage(data, state == LoginRewardOpenState.LookOver));
        }
        mPages.Sort((a, b) => a.config.sort.CompareTo(b.config.sort));
    }

    public LoginRewardPage GetNextPage()
    {
        return mPages.Count > 0 ? mPages[0] : null;
    }

    public List<LoginRewardPage> GetPages()
    {
        return mPages;
    }

    public bool HaveNext()
    {
        return mPages.Count > 0;
    }

    public void RemoveCurrentPage()
    {
        if (mPages.Count > 0)
        {
            mPages.RemoveAt(0);
        }
    }

    public void ClearPages()
    {
        mPages.Clear();
    }
}
