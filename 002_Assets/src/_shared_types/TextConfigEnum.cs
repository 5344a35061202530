/// <summary>
/// 代码中直接引用的文本表 (TextConfig) ID
/// </summary>
public class TextConfigEnum
{
    /// <summary>
    /// 好友赠送友情点: {0} 位好友赠送了 {1} 友情点
    /// </summary>
    public const int friendly_send = 10200150;
}
