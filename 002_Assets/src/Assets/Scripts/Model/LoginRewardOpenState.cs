/// <summary>
/// 登入奖励界面的打开方式
/// </summary>
public enum LoginRewardOpenState
{
    Normal,     //登入时领取
    LookOver,   //只是查看
}
