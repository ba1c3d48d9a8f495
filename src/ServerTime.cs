/*
 * The game clock: Unix seconds (UTC) shifted by TimeOffset, which lets the clock be moved for
 * testing and is kept in the saved progress.
 */
using System;

public static class ServerTime
{
    public static double TimeOffset;

    public static double GetTimestamp()
    {
        return GetTimestampForDate(DateTime.UtcNow) + TimeOffset;
    }

    public static int GetDayOfYear()
    {
        return DateTime.UnixEpoch.AddSeconds(GetTimestamp()).DayOfYear;
    }

    public static double GetTimestampForDate(DateTime date)
    {
        return (date.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
    }
}
