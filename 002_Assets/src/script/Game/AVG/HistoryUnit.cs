/*
 * Plain record filled by History.Add; cv starts empty, not null.
 */
namespace AVG
{
    // 一条回顾：头像路径(旁白为null)、台词、语音路径
    public class HistoryUnit
    {
        public string icon;
        public string text;
        public string cv = string.Empty;
    }
}
