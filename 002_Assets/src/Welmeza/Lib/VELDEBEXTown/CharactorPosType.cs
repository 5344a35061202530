/// <summary>
/// 立绘位置：竖版全身 / 横版详情
/// </summary>
public enum CharactorPosType
{
    Full = 0,
    Detail = 1,
}
