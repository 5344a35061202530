/*
 * Builds one login bonus page from a server entry. It uses the list config named by login_bonus_id
 * and the day reached, and it creates one LoginRewardModel per LoginBonusConfig row of that list.
 * Those models are sorted by day and each gets its state from that day.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 一种登入奖励（一页）
/// </summary>
public class LoginRewardPage
{
    public LoginBonusListConfig config;
    public LoginPageType pageType;
    public int start_time;
    public int end_time;
    public int day;         //领到第几天
    public List<LoginRewardModel> Rewards = new List<LoginRewardModel>();

    /// <summary>
    /// data: {"login_bonus_id":登入奖励ID,"day":领到第几天}
    /// </summary>
    public LoginRewardPage(JsonData data, bool lookOver)
    {
        config = ConfigModel<LoginBonusListConfig>.Get(data["login_bonus_id"].ToInt());
        pageType = (LoginPageType)config.type;
        start_time = config.start_time;
        end_time = config.end_time;
        day = data["day"].ToInt();
        // Scans every LoginBonusConfig row without relying on dictionary order; the sort below
        // puts day 1 first.
        foreach (var kv in ConfigModel<LoginBonusConfig>.Datas)
        {
            if (kv.Value.login_bonus_id == config.id)
            {
                Rewards.Add(new LoginRewardModel(kv.Value));
            }
        }
        Rewards.Sort((a, b) => a.Index.CompareTo(b.Index));
        foreach (LoginRewardModel model in Rewards)
        {
            model.SetState(day, lookOver);
        }
    }

    public SpriteInfo GetIcon()
    {
        // Both images come from the bg_pic resource entry: icon_big here, and icon for the title
        // background.
        return Loader.GetSpriteInfo(PathInfo.ImageLoginBonusBgPath + ResourcesConfig.Get(config.bg_pic).icon_big);
    }

    public SpriteInfo GetTitleBG()
    {
        return Loader.GetSpriteInfo(PathInfo.ImageLoginBonusBgPath + ResourcesConfig.Get(config.bg_pic).icon);
    }
}
