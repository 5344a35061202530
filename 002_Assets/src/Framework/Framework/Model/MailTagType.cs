/// <summary>
/// 邮件页签，数值为页签序号，服务器tag为数值+1
/// </summary>
public enum MailTagType
{
    Common = 0,     //普通
    LimitTime = 1,  //限时
    Record = 2,     //记录
}
