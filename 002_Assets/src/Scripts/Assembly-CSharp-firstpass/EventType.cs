/// <summary>
/// 地图事件类型，值为地图事件表的 event_type
/// </summary>
public enum EventType
{
    Multiple_Boss = 6,      //多人Boss
}
