/// <summary>
/// 配置表文件名
/// </summary>
public class ConfigConstDefine
{
    /// <summary>
    /// Must match the config table's file name exactly.
    /// </summary>
    public const string uimodule = "uimodule";
}
