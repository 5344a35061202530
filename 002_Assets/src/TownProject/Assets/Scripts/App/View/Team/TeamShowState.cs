/// <summary>
/// 编队图标显示方式
/// </summary>
public enum TeamShowState
{
    /// <summary>
    /// None is 0, the value an unset field holds.
    /// </summary>
    None,
    Detail,
}
