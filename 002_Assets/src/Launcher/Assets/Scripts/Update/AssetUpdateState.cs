/*
 * Lists the stages of a resource update, each tagged through Description with the status text
 * shown for it.
 */
using System.ComponentModel;

/// <summary>
/// 资源更新的阶段
/// </summary>
public enum AssetUpdateState
{
    [Description("")]
    None,
    [Description("正在解压资源")]
    CopyStreaming2Presistent,
    [Description("正在检查版本")]
    CheckVersion,
    [Description("正在下载资源")]
    DownloadAssets,
    [Description("正在加载配置")]
    LoadConfigs,
    [Description("加载完成")]
    Finished,
}
