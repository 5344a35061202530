/// <summary>
/// 下载是否仍在进行 (WaitUpdateDownloadFiles 用)
/// </summary>
public delegate bool UpdateDownloadFiles();
