/// <summary>
/// 运行环境
/// </summary>
public class RunPlatform
{
    public static readonly Platform UnityEditor = Platform.EDITOR;
}
