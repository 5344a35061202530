/// <summary>
/// 喂食记录的喜好程度（图标 feed_N 用这里的值）
/// </summary>
public enum FeedRecordType
{
    None = 0,     //没有记录
    Favor = 1,    //喜欢
    Like = 2,     //较喜欢
    Commmon = 3,  //普通
    NotLike = 4,  //较讨厌
    Hate = 5,     //讨厌
}
