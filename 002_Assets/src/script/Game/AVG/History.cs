/*
 * Keeps a static, ordered log of played lines for review; Add stores an empty icon as null and a
 * null voice path as empty, and GetUnit throws for an index outside 0 to Count - 1.
 */
using System.Collections.Generic;

namespace AVG
{
    // 剧情回顾：按顺序记下播放过的台词
    public static class History
    {
        private static List<HistoryUnit> _units = new List<HistoryUnit>();

        public static int Count
        {
            get { return _units.Count; }
        }

        public static HistoryUnit GetUnit(int index)
        {
            return _units[index];
        }

        public static void Add(string icon, string text, string cv)
        {
            HistoryUnit unit = new HistoryUnit();
            unit.icon = string.IsNullOrEmpty(icon) ? null : icon;
            unit.text = text;
            unit.cv = cv ?? string.Empty;
            _units.Add(unit);
        }

        public static void Clear()
        {
            _units.Clear();
        }
    }
}
