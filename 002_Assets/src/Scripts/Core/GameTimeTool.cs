/*
 * Converts between Unix-second timestamps and local DateTime values, and formats countdowns,
 * elapsed times and dates as display text. Server time is the device clock in Unix seconds plus
 * ServerTimeOffset, and every countdown and condition check reads it through ServerTime. Daily
 * resets fall at 05:00 local and weekly resets at Monday 05:00. The CheckTimeCondition helper
 * backs the ConditionTime extension methods, which gate configs by a start/end window, allowed
 * weekdays and hour ranges.
 */
using LitJson;
using System;
using System.Collections.Generic;

public static class GameTimeTool
{
    /// <summary>
    /// Seconds added to the device's Unix time to get server time; it starts at 0, so server time
    /// equals device time until something assigns it.
    /// </summary>
    public static int ServerTimeOffset = 0;

    /// <summary>
    /// The Unix epoch expressed as local wall-clock time, so subtracting it from DateTime.Now gives
    /// Unix seconds, and adding seconds to it gives a local date.
    /// </summary>
    private static DateTime DT1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));

    public static int LocalTime()
    {
        return (int)(DateTime.Now - DT1970).TotalSeconds;
    }

    public static DateTime GetServerDate()
    {
        return DT1970.AddSeconds(ServerTime());
    }

    public static DateTime GetDate(int timespa)
    {
        return DT1970.AddSeconds(timespa);
    }

    public static int ServerTime()
    {
        int loctime = GameTimeTool.LocalTime();

        return loctime + ServerTimeOffset;
    }

    /// <summary>
    /// Counts down to the absolute timestamp `time` as "HH : MM : SS"; hours are not wrapped into
    /// days. For example, 3725 seconds left gives "01 : 02 : 05".
    /// </summary>
    public static string GetRestTime(int time)
    {
        int resttime = time - GameTimeTool.ServerTime();
        // A time already passed shows as all zeros instead of negative parts.
        if (resttime < 0) resttime = 0;

        int second = resttime % 60;
        resttime = resttime / 60;

        int minite = resttime % 60;
        resttime = resttime / 60;

        int hour = resttime;

        string result = string.Format("{0:D2} : {1:D2} : {2:D2}", hour, minite, second);

        return result;
    }

    /// <summary>
    /// Same countdown as GetRestTime, clamped at zero, but formatted by GetTimeText as a single
    /// value in its largest unit.
    /// </summary>
    public static string GetRestDay(int time)
    {
        int resttime = time - GameTimeTool.ServerTime();

        if (resttime < 0) resttime = 0;

        return GameTimeTool.GetTimeText(resttime);
    }

    public static string GetEventTimeStr(int timeStamp)
    {
        DateTime proDate = GameTimeTool.GetDate(timeStamp);

        return proDate.ToString("yyyy/MM/dd");
    }

    public static string GetTimeStr(long timeStamp)
    {
        return DT1970.AddSeconds(timeStamp).ToString("yyyy.MM.dd");
    }

    /// <summary>
    /// A timestamp on the device's current calendar day shows only the clock time; any other day
    /// shows the full date.
    /// </summary>
    public static string GetRechargeTime(long timespan)
    {
        DateTime result = DT1970.AddSeconds(timespan);
        DateTime now = DateTime.Now;
        if (result.Date != now.Date)
        {
            return result.ToString("yyyy-MM-dd");
        }

        return result.ToString("HH:mm");
    }

    public static string GetMailTime(int timespan)
    {
        return DT1970.AddSeconds(timespan).ToString("MM-dd HH:mm");
    }

    /// <summary>
    /// Counts down from server time to the next reset of the given type, shown in the largest whole
    /// unit. Types other than Daily and Weekly give a zero span and hit the first return.
    /// </summary>
    public static string GetMissionTimeNew(MissionRefreshType freshType)
    {
        DateTime now = GameTimeTool.GetServerDate();

        DateTime endTime;
        switch (freshType)
        {
            case MissionRefreshType.Daily:
                endTime = GameTimeTool.GetNextDayTime(now);
                break;
            case MissionRefreshType.Weekly:
                endTime = GameTimeTool.GetNextWeekTime(now);
                break;
            default:
                endTime = now;
                break;
        }
        TimeSpan span = endTime - now;
        int offset = (int)span.TotalSeconds;

        if (offset <= 0)
        {
            return "#$1b4aadde$#";
        }

        if (offset < 60)
        {
            return "#$28ecf4$#" + offset + "#$79d2$#";
        }
        // Each division truncates, so 7199 seconds becomes 119 minutes, then 1 hour.
        offset /= 60;
        if (offset < 60)
        {
            return "#$28ecf4$#" + offset + "#$5206$#";
        }
        offset /= 60;
        if (offset < 24)
        {
            return "#$28ecf4$#" + offset + "#$3488f1$#";
        }
        offset /= 24;
        return "#$28ecf4$#" + offset + "#$5929$#";
    }

    /// <summary>
    /// Counts down to the absolute timestamp EndTime using the same unit steps as GetTimeText.
    /// </summary>
    public static string GetMissionTime(int EndTime, MissionRefreshType freshType)
    {
        DateTime now = GameTimeTool.GetServerDate();

        DateTime endTime;
        switch (freshType)
        {
            case MissionRefreshType.None:
                endTime = now;
                break;
            case MissionRefreshType.Daily:
                endTime = GameTimeTool.GetNextDayTime(now);

                break;
            case MissionRefreshType.Weekly:
                endTime = GameTimeTool.GetNextWeekTime(now);
                break;
            default:
                endTime = now;
                break;
        }
        TimeSpan span = endTime - now;
        int offset = (int)span.TotalSeconds;

        int localTimeStamp = ServerTime();
        // This assignment replaces the offset computed from the reset type, so the shown value
        // depends only on EndTime and server time.
        offset = EndTime - localTimeStamp;

        if (offset <= 0)
        {
            return "#$1b52c342$#";
        }

        if (offset < 60)
        {
            return offset + "#$79d2$#";
        }
        offset /= 60;
        if (offset < 60)
        {
            return offset + "#$5206$#";
        }
        offset /= 60;
        if (offset < 24)
        {
            return offset + "#$3488f1$#";
        }
        offset /= 24;
        return offset + "#$5929$#";
    }

    /// <summary>
    /// Returns the next 05:00 local: at 03:00 it is 05:00 the same day, and at 06:00 it is 05:00
    /// the next day.
    /// </summary>
    public static DateTime GetNextDayTime(DateTime time)
    {
        DateTime endTime = new DateTime(time.Year, time.Month, time.Day, 5, 0, 0, DateTimeKind.Local);
        if (time.Hour >= 5) endTime = endTime.AddDays(1);

        return endTime;
    }

    /// <summary>
    /// Returns the next Monday at 05:00. Wednesday 10:00 adds 5 days; on a Monday before 05:00 it
    /// is that same morning, and from 05:00 on it is the following Monday.
    /// </summary>
    public static DateTime GetNextWeekTime(DateTime time)
    {
        DateTime endTime = new DateTime(time.Year, time.Month, time.Day, 5, 0, 0, DateTimeKind.Local);
        switch (time.DayOfWeek)
        {
            case DayOfWeek.Sunday: endTime = endTime.AddDays(1); break;
            case DayOfWeek.Monday: if (time.Hour >= 5) endTime = endTime.AddDays(7); break;
            case DayOfWeek.Tuesday: endTime = endTime.AddDays(6); break;
            case DayOfWeek.Wednesday: endTime = endTime.AddDays(5); break;
            case DayOfWeek.Thursday: endTime = endTime.AddDays(4); break;
            case DayOfWeek.Friday: endTime = endTime.AddDays(3); break;
            case DayOfWeek.Saturday: endTime = endTime.AddDays(2); break;
        }

        return endTime;
    }

    /// <summary>
    /// Maps the weekday to 1 for Monday through 7 for Sunday, the numbering that weekday lists in
    /// configs are compared against.
    /// </summary>
    public static int GetWeek(int timestamp)
    {
        DateTime date = GetDate(timestamp);

        if (date.DayOfWeek == DayOfWeek.Sunday) return 7;

        return (int)date.DayOfWeek;
    }

    public static int GetHour(int timestamp)
    {
        DateTime date = GetDate(timestamp);

        return date.Hour;
    }

    /// <summary>
    /// Picks the largest unit whose value is still below its limit: under 60 seconds, then under 60
    /// minutes, then under 24 hours, then whole days.
    /// </summary>
    public static string GetTimeText(int seconds)
    {
        if (seconds < 60) return seconds + "#$79d2$#";
        seconds /= 60;

        if (seconds < 60) return seconds + "#$5206$#";
        seconds /= 60;

        if (seconds < 24) return seconds + "#$3488f1$#";
        seconds /= 24;

        return seconds + "#$5929$#";
    }

    /// <summary>
    /// Same unit steps as GetTimeText, but the number and the suffix string are returned separately
    /// through the ref parameters.
    /// </summary>
    public static void GetIntTimeText(int seconds,ref int intTime,ref string TimeText)
    {
        if (seconds < 60)
        {
            intTime = seconds;
            TimeText = "#$79d2$#";
            return;
        }
        seconds /= 60;

        if (seconds < 60)
        {
            intTime = seconds;
            TimeText = "#$5206$#";
            return;
        }
        seconds /= 60;

        if (seconds < 24)
        {
            intTime = seconds;
            TimeText = "#$3488f1$#";
            return;
        }
        seconds /= 24;
        intTime = seconds;
        TimeText = "#$5929$#";
        return;
    }
    
    /// <summary>
    /// Zero has its own text. From one hour up to 24 hours it shows hours plus the leftover
    /// minutes: 12300 seconds is 205 minutes, giving 3 hours and 25 minutes. At 24 hours or more it
    /// shows only the total hours.
    /// </summary>
    public static string GetUpgradeTimeText(int seconds)
    {
        if (seconds == 0) return "#$3bfe3a40$#";

        if (seconds < 60) return seconds + "#$79d2$#";
        seconds /= 60;

        if (seconds < 60) return seconds + "#$4c5f63$#";
        int ms = seconds % 60;
        seconds /= 60;

        if (seconds < 24) return seconds + "#$3488f1$#" + ms + "#$5206$#";

        return seconds + "#$3488f1$#";
    }

    public static string GetLoginTime(int timeStamp)
    {
        // A missing or non-positive timestamp and a gap under one minute share the same text.
        if (timeStamp <= 0) return "#$2a5568$#";
        int timeGap = ServerTime();
        timeGap -= timeStamp;
        if (timeGap < 60) return "#$2a5568$#";

        timeGap /= 60;
        if (timeGap < 60) return timeGap + "#$15d96b18$#";

        timeGap /= 60;
        if (timeGap < 24) return timeGap + "#$15c194a6$#";

        timeGap /= 24;
        if (timeGap < 30) return timeGap + "#$2a7690$#";

        // Months are counted as 30 days, so only a gap of one month reaches this return; 60 days
        // or more falls through to the last string.
        timeGap /= 30;
        if (timeGap < 2) return timeGap + "#$15c212f7$#";

        return "#$1bfe1f83$#";
    }

    /// <summary>
    /// Returns true only if server time is inside [start, end), where end &lt;= 0 means no end. The
    /// weekday must also be listed in `week`, and the hour must fall in one of the [from, to) pairs
    /// in `hour`. An empty list places no limit on that part.
    /// </summary>
    private static bool CheckTimeCondition(int start, int end, JsonData week,JsonData hour)
    {
        int timestamp = ServerTime();
        if (timestamp < start || (end > 0 && timestamp >= end)) return false;

        // Forces the JSON value to array type before it is read as a list.
        week.SetJsonType(JsonType.Array);
        IList<JsonData> weekdata = week.ToArray();
        if (weekdata.Count > 0)
        {
            int nowweek = GameTimeTool.GetWeek(timestamp);

            bool bval = false;
            foreach(var d in weekdata)
            {
                if (nowweek == d.ToInt())
                {
                    bval = true;
                    break;
                }
            }

            if (!bval) return false;
        }

        hour.SetJsonType(JsonType.Array);
        IList<JsonData> hourdata = hour.ToArray();
        if (hourdata.Count > 0)
        {
            int nowhour = GameTimeTool.GetHour(timestamp);
            bool bval = false;
            foreach(var d in hourdata)
            {
                IList<JsonData> hourtime = d.ToArray();
                // Each entry is read as a two-element pair; the end hour is exclusive, so [9, 12]
                // matches 09:00 up to 11:59.
                if(nowhour >= hourtime[0].ToInt() && nowhour < hourtime[1].ToInt())
                {
                    bval = true;
                    break;
                }
            }

            if (!bval) return false;
        }

        return true;
    }

    public static bool ConditionTime(this MapConfig cfg)
    {
        return CheckTimeCondition(cfg.start_time, cfg.end_time, cfg.weekday, cfg.hour);
    }
    /// <summary>
    /// 探险关卡开启条件
    /// </summary>
    public static bool ConditionTime(this MapExploreConfig cfg)
    {
        int time = ServerTime();
        int nowweek = GameTimeTool.GetWeek(time);
        // A missing or empty weekday list means the stage is open on any day.
        if (cfg.weekday == null || cfg.weekday.ToArray().Count == 0)
        {
            return true;
        }
        foreach (var d in cfg.weekday.ToArray())
        {
            if (d.ToInt() == nowweek)
            {
                return true;
            }
        }
        return false;
    }

    public static bool ConditionTime(this StoreEventConfig cfg)
    {
        return CheckTimeCondition(cfg.start_time, cfg.end_time, cfg.weekday,cfg.hour);
    }

    /// <summary>
    /// Formats a plain duration in seconds, not a timestamp, as "HH : MM : SS", treating negative
    /// values as zero.
    /// </summary>
    public static string GetCDTimeStr(int time)
    {
        int resttime = time;
        if (resttime < 0) resttime = 0;

        int second = resttime % 60;
        resttime = resttime / 60;

        int minite = resttime % 60;
        resttime = resttime / 60;

        int hour = resttime;

        string result = string.Format("{0:D2} : {1:D2} : {2:D2}", hour, minite, second);

        return result;
    }

}
