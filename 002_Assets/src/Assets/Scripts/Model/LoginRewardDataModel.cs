/*
 * Holds the login bonus pages waiting to be shown, built from the user_daily login_bonus array and
 * sorted by each page's config sort. Init rebuilds them in normal mode when a login or heartbeat
 * delivers bonuses, and SetLookOver rebuilds them in look-over mode. The view then shows
 * GetNextPage and drops it with RemoveCurrentPage until HaveNext is false.
 */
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
    /// 登入、心跳返回的user_daily（对象，与 PlayerModel.ParseFriendlyGet 读的 user_daily["friendly"] 同一个）：
    /// user_daily["login_bonus"] 为今天新领到的登入奖励 [{"login_bonus_id":登入奖励ID,"day":领到第几天}]，没有则不变
    /// </summary>
    public void Init(JsonData user_daily)
    {
        // A missing login_bonus field, or a user_daily that is not an object, leaves the current
        // pages and the flag unchanged.
        if (Bonuses(user_daily) == null)
        {
            return;
        }
        SetPages(user_daily, LoginRewardOpenState.Normal);
        if (mPages.Count > 0)
        {
            // New pages clear the flag, marking them as not yet shown on the home screen.
            homeLoginIsOpened = false;
        }
    }

    /// <summary>
    /// 主动查看时返回的登入奖励（User/LoginReward 的 user_daily，同上），今天的已经领过
    /// </summary>
    public void SetLookOver(JsonData user_daily)
    {
        SetPages(user_daily, LoginRewardOpenState.LookOver);
    }

    private void SetPages(JsonData user_daily, LoginRewardOpenState state)
    {
        openState = state;
        // Rebuilding replaces every page, so pages not yet shown from an earlier call are dropped.
        mPages.Clear();
        foreach (JsonData data in Bonuses(user_daily).ToArray())
        {
            mPages.Add(new LoginRewardPage(data, state == LoginRewardOpenState.LookOver));
        }
        mPages.Sort((a, b) => a.config.sort.CompareTo(b.config.sort));
    }

    private static JsonData Bonuses(JsonData user_daily)
    {
        return user_daily != null && user_daily.IsObject ? user_daily["login_bonus"] : null;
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
