namespace AVG
{
    /// <summary>
    /// 只等待 time 秒, 结束时回调 onEnd
    /// </summary>
    public class ActDelayTime : Action
    {
    }
}
