public enum StoryState
{
    Locked,     // 未解锁
    Opend,      // 已开启
    Done,       // 已完成
}
