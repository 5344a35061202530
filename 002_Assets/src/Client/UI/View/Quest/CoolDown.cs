/*
 * Counts down to EndTime against GameTimeTool.LocalTime and writes the remaining time into a
 * UIText. Setting EndTime restarts the countdown, and Update then calls Refresh each frame.
 * Refresh acts only when the whole-second remainder changes: it fires OnTimeUpdate, and at zero it
 * stops, shows FinishedText or a zero time, and fires Over. SetText stops the countdown to show
 * fixed text.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 倒计时文本：EndTime 为本地时间的结束时刻（秒），每秒刷新一次
/// </summary>
public class CoolDown : MonoBehaviour
{
    [Serializable]
    public class CoolDownEvent : UnityEvent<CoolDown, int> { }

    public UIText Text;
    //%D天 %H/%HH时 %M/%MM分 %S/%SS秒，有更大的单位时取余数
    public string TimeFormat = "%HH:%MM:%SS";
    public string FinishedText;
    public CoolDownEvent OnTimeUpdate = new CoolDownEvent();
    public UnityEvent Over = new UnityEvent();

    private int _endTime;
    private int _lastRest = -1;
    private bool _running;
    private bool _useFormat = true;

    public int EndTime
    {
        get { return _endTime; }
        set
        {
            _endTime = value;
            _running = true;
            // Resetting _lastRest forces the next Refresh to run even when the remainder equals
            // the previous one.
            _lastRest = -1;
            Refresh();
        }
    }

    public int RestTime
    {
        get { return Mathf.Max(0, _endTime - GameTimeTool.LocalTime()); }
    }

    void Awake()
    {
        if (Text == null)
        {
            Text = GetComponent<UIText>();
        }
    }

    void Update()
    {
        if (_running)
        {
            Refresh();
        }
    }

    /// <summary>
    /// 停止倒计时并显示固定文本
    /// </summary>
    public void SetText(string text)
    {
        _running = false;
        if (Text != null)
        {
            Text.text = text;
        }
    }

    /// <summary>
    /// 是否按 TimeFormat 显示（否则为 时:分:秒），并立即刷新
    /// </summary>
    public void SetTimeFormat(bool useFormat)
    {
        _useFormat = useFormat;
        if (_running)
        {
            ShowTime(RestTime);
        }
    }

    void Refresh()
    {
        int rest = RestTime;
        if (rest == _lastRest)
        {
            return;
        }
        _lastRest = rest;
        OnTimeUpdate.Invoke(this, rest);
        // An OnTimeUpdate listener may call SetText, which stops the countdown; its text then
        // stays.
        if (!_running)
        {
            return;
        }
        if (rest > 0)
        {
            ShowTime(rest);
            return;
        }
        _running = false;
        if (Text != null)
        {
            Text.text = string.IsNullOrEmpty(FinishedText) ? Format(0) : FinishedText;
        }
        Over.Invoke();
    }

    void ShowTime(int rest)
    {
        if (Text != null)
        {
            Text.text = _useFormat ? Format(rest) : GameTimeTool.GetCDTimeStr(rest);
        }
    }

    string Format(int seconds)
    {
        string format = TimeFormat ?? string.Empty;
        bool hasDay = format.Contains("%D");
        bool hasHour = format.Contains("%H");
        bool hasMinute = format.Contains("%M");
        int days = seconds / 86400;
        // Each unit keeps only the remainder below the next larger unit present in the format. For
        // example, 90061 seconds with %D %HH:%MM:%SS gives 1 01:01:01, while %HH:%MM:%SS does not
        // wrap the hours and gives 25:01:01.
        int hours = hasDay ? seconds % 86400 / 3600 : seconds / 3600;
        int minutes = hasHour || hasDay ? seconds % 3600 / 60 : seconds / 60;
        int secs = hasMinute || hasHour || hasDay ? seconds % 60 : seconds;
        // Two-letter tokens are replaced before one-letter ones, so %HH is not turned into the
        // hour followed by a literal H.
        return format.Replace("%D", days.ToString())
            .Replace("%HH", hours.ToString("D2")).Replace("%H", hours.ToString())
            .Replace("%MM", minutes.ToString("D2")).Replace("%M", minutes.ToString())
            .Replace("%SS", secs.ToString("D2")).Replace("%S", secs.ToString());
    }
}
