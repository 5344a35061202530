namespace DrariRo.ChannelSDK {
    /// <summary>
    /// 渠道SDK回调状态 (与回调 status 对应)
    /// </summary>
    public enum RespState {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3,
    }
}
