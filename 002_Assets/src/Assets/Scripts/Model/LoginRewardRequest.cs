/*
 * Posts to User/LoginReward with no body and passes the reply's user_daily to
 * LoginRewardDataModel.SetLookOver.
 */
using LitJson;

/// <summary>
/// 登入奖励
/// </summary>
public class LoginRewardRequest : Request
{
    /// <summary>
    /// 查看登入奖励
    /// </summary>
    public static void GetDailyReward()
    {
        Post("User/LoginReward", null, (JsonData json) =>
        {
            ModelMgr.GetInstance().GetModel<LoginRewardDataModel>().SetLookOver(json["user_daily"]);
        });
    }
}
