/// <summary>
/// 任务刷新周期，值为任务的 refresh_type
/// </summary>
public enum MissionRefreshType
{
    None,
    Daily,
    Weekly,
}
