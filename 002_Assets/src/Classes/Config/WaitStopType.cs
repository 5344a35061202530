namespace AVG
{
    /// <summary>
    /// 剧本执行停下来等待的方式；标签处理返回的负数即为这些值; Parser 返回 -1(跳转继续) 与 -2(到底停止)
    /// </summary>
    public enum WaitStopType
    {
        None = 0,
        WaitTime = 1,
        WaitJump = -1,          // 跳转(jump/call/return/宏)后下一帧继续
        AllStop = -2,           // 剧本到底或跳转失败, 停止
        WaitTouch = -3,
        WaitClearPage = -4,
        WaitNoClearPage = -5,
        AutoNext = -6,
    }
}
