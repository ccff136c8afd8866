/*
 * Unix time helpers in seconds, counted from the Unix epoch in UTC, with the current time read
 * from DateTime.UtcNow.
 */
using System;

public static class TimeUtils
{
    private static readonly DateTime _unixEpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static DateTime StartUnixTime()
    {
        return _unixEpochStart;
    }

    public static string GetTimeStamp()
    {
        return GetTimeStampAsLong().ToString();
    }

    public static long GetTimeStampAsLong()
    {
        // The cast truncates, dropping the fractional second.
        return (long)GetTimeStampAsDouble();
    }

    public static double GetTimeStampAsDouble()
    {
        return DateTime.UtcNow.Subtract(StartUnixTime()).TotalSeconds;
    }

    public static DateTime FromUnixTimestamp(long timestamp)
    {
        return StartUnixTime().AddSeconds(timestamp);
    }

    public static double GetTimeDifference(DateTime startTime)
    {
        return (DateTime.UtcNow - startTime).TotalSeconds;
    }

    public static long ToTimeStampAsLong(DateTime dateTime)
    {
        // DateTime subtraction ignores Kind, so dateTime is treated as UTC whatever its Kind. The
        // same holds for startTime in GetTimeDifference.
        return (long)(dateTime - StartUnixTime()).TotalSeconds;
    }
}
