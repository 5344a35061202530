/// <summary>
/// 登入奖励中的一天
/// </summary>
public class LoginRewardModel
{
    public int Index;       //第几天
    public Reward reward;
    public LoginRewardState state;

    /// <summary>
    /// Index and reward come straight from one LoginBonusConfig row; state stays Done, the enum
    /// default, until SetState runs.
    /// </summary>
    public LoginRewardModel(LoginBonusConfig config)
    {
        Index = config.day;
        reward = config.Reward;
    }

    /// <summary>
    /// today为当前领到第几天，lookOver为只查看（今天的已经领过）
    /// </summary>
    public void SetState(int today, bool lookOver)
    {
        // For example, with today 3: days 1-2 are Done, day 3 is Getting (Done when lookOver), day
        // 4 is Next, and day 5 onward is After.
        if (Index < today)
        {
            state = LoginRewardState.Done;
        }
        else if (Index == today)
        {
            state = lookOver ? LoginRewardState.Done : LoginRewardState.Getting;
        }
        else if (Index == today + 1)
        {
            state = LoginRewardState.Next;
        }
        else
        {
            state = LoginRewardState.After;
        }
    }
}
