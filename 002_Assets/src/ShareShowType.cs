/// <summary>
/// 分享内容的形式
/// </summary>
public enum ShareShowType
{
    Text_Image,
}
