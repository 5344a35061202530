/// <summary>
/// 打开界面时对当前最上层界面的处理
/// </summary>
public enum ViewHideType
{
    /// <summary>
    /// 不隐藏
    /// </summary>
    None,
    /// <summary>
    /// 隐藏最上层界面
    /// </summary>
    HideTop,
}
