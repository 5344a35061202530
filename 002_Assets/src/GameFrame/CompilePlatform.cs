/// <summary>
/// 编译目标平台
/// </summary>
public enum CompilePlatform
{
    Unknown,
    Editor,
    Android,
    IOS,
    Windows,
    UWP,
}
