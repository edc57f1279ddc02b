/*
 * Keeps a static offset between the device clock and the server's Unix timestamp, so the other
 * methods report server-aligned time. SetServerTS records offset = device Unix seconds - server
 * seconds, and each getter subtracts that offset from the device clock. Until SetServerTS is
 * called the offset is 0, so plain device time is returned. Timestamps are counted in seconds from
 * a 1970 epoch DateTime built without a kind.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeUtil : MonoBehaviour
{
    private static int _serverTS = 0;
    private static int _serverOffset = 0;

    /**
	 * 设置服务器时间戳
	 * @param sts 服务器时间戳
	 */
    public static void SetServerTS(int sts)
    {
        _serverTS = sts;

        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
        // If the device reads 1000 and the server sent 990, the offset is 10 and getters subtract
        // 10 seconds; the int cast drops fractional seconds.
        _serverOffset = (int)(DateTime.UtcNow - startTime).TotalSeconds - _serverTS;
    }

    /**
	 * 获取当前时间UTC时间
	 * @returns { DateTime }
	 */
    public static DateTime GetUtcTimeNow()
    {
        DateTime now = DateTime.UtcNow;
        now = now.AddSeconds(-_serverOffset);
        return now;
    }

    public static DateTime GetLocalTimeNow()
    {
        DateTime now = DateTime.Now;
        // Applies the same offset to local device time.
        now = now.AddSeconds(-_serverOffset);
        return now;
    }

    public static int CompareLocalTimeTs(int sts)
    {
        // GetLocalTS is server-aligned UTC seconds, truncated to int before the comparison.
        int localTs = (int)GetLocalTS();
        if (localTs > sts) return 1;
        if (localTs < sts) return -1;
        return 0;
    }

    /**
	 * 获取当前本地UTC时间戳
	 * @returns { number } : since 1970, 秒
	 */
    public static double GetLocalTS()
    {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
        return (GetUtcTimeNow() - startTime).TotalSeconds;
    }

    /**
	 * 将服务器UTC时间戳转换为时间
	 * @param sts 服务器时间戳 : since 1970, 秒
	 * @returns { DateTime }
	 */
    public static DateTime GetServerTS(int sts)
    {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
        startTime = startTime.AddSeconds(sts);
        return startTime;
    }

    public static int GetDayOfYear()
    {
        return GetUtcTimeNow().DayOfYear;
    }

    public static int GetDayOfMonth()
    {
        return GetUtcTimeNow().Day;
    }

    public static int GetMonth()
    {
        return GetUtcTimeNow().Month;
    }

    public static TimeSpan GetTimeSpanUtcNow(int since1970SecUtc)
    {
        DateTime sysTimeUtc = GetServerTS(since1970SecUtc);
        return GetUtcTimeNow() - sysTimeUtc;
    }

    public static double GetRemainTimeWithSince1970SecUtc(int since1970SecUtc, int expireSec)
    {
        DateTime sysTimeUtc = GetServerTS(since1970SecUtc);
        TimeSpan diff = GetUtcTimeNow() - sysTimeUtc;

        // A start in the future returns the full expireSec. With start 100, now 130 and expire 60
        // the result is 30; at now 200 it is clamped to 0.
        if (diff.TotalSeconds <= 0) return expireSec;

        double result = expireSec - diff.TotalSeconds;
        if (result <= 0) result = 0;
        return result;
    }

    /**
	 * 获取带时区偏移的日期
	 * @param offsetSec 时区偏移秒
	 * @returns { DateTime }
	 */
    public static DateTime GetDateTimeWithTimeZoneOffset(int offsetSec)
    {
        // The offset is added to server-aligned UTC, not to local device time.
        DateTime curDate = GetUtcTimeNow();
        curDate = curDate.AddSeconds(offsetSec);
        return curDate;
    }
}
