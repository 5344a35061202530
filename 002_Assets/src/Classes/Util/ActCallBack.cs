namespace AVG
{
    /// <summary>
    /// 动作结束的回调
    /// </summary>
    public delegate void ActCallBack();
}
