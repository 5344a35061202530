/// <summary>
/// 登入奖励类型，与LoginBonusListConfig.type相同
/// </summary>
public enum LoginPageType
{
    Common = 1,         //每日登入奖励
    Theme = 2,          //主题登入奖励
    Time = 3,           //时间登入奖励
    Week = 4,           //星期登入奖励
    Festival = 5,       //节日登入奖励
    DialogFestival = 6, //对话节日登入奖励
}
