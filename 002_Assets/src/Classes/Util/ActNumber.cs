/*
 * Counts a UIText's number from start to end and writes it through format.
 */
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// 文本中的数字从 start 滚动到 end, 按 format 显示
    /// </summary>
    public class ActNumber : Action
    {
        public int start;
        public int end;
        public string format = "{0}";
        UIText _text;

        public override void onStart()
        {
            _text = target.GetComponent<UIText>();
        }

        public override void update(double dt)
        {
            // The cast truncates, so 0 to 10 at dt 0.55 shows 5, and end appears only when dt
            // reaches 1.
            int value = (int)Mathf.Lerp(start, end, (float)dt);
            _text.text = string.Format(format, value);
        }
    }
}
