/// <summary>
/// 登入奖励每一天的状态
/// </summary>
public enum LoginRewardState
{
    Done,       //已领取
    Getting,    //今天刚领取
    Next,       //明天可领取
    After,      //以后
}
