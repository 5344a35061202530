namespace AVG
{
    /// <summary>
    /// 剧本执行停下来等待的方式；标签处理返回的负数即为这些值
    /// </summary>
    public enum WaitStopType
    {
        None = 0,
        WaitTime = 1,
        AutoNext = -1,
        WaitTouch = -2,
        WaitClearPage = -3,
        WaitNoClearPage = -4,
        WaitJump = -5,
        AllStop = -6,
    }
}
