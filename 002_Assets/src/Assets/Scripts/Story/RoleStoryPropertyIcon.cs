/// <summary>
/// 剧情阴阳图标（名字即图片名 juqing_xxx）
/// </summary>
public enum RoleStoryPropertyIcon
{
    yangda,
    yangxiao,
    yinda,
    yinxiao,
    zhongyongda,
    zhongyongxiao,
}
