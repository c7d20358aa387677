/*
 * Converts between DateTime and a count of seconds from 1 Jan 2000 UTC. Converting to seconds
 * relabels the input as UTC without shifting it, rejects times before the epoch and drops
 * fractional seconds. The two converters from seconds give identical results.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public static class METime
    {
        public static DateTime MEStartDateTime
        {
            get {  return new DateTime( 2000, 1, 1, 0, 0, 0, DateTimeKind.Utc); }
        }

        public static uint ConvertTimeToSecondsPastMEEpoch(DateTime dt)
        {
            // SpecifyKind changes only the Kind, so a local time is treated as though it were
            // already UTC.
            dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
            TimeSpan span = dt - MEStartDateTime;
            if (span.TotalSeconds < 0)
            {
                throw new ArgumentOutOfRangeException("time", "Endpoint Date/Time precedes 1 Jan 2000 UTC");
            }
            // The cast truncates: 2000-01-01 00:01:30.7 gives 90.
            return (uint)span.TotalSeconds;
        }

        public static DateTime SecondsToMETime(uint time)
        {
            return METime.MEStartDateTime.AddSeconds(time);
        }

        public static DateTime SecondsToMEUTC(uint time)
        {
            return METime.MEStartDateTime.AddSeconds(time);
        }
    }
}
