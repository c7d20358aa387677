/*
 * Picks three radio channels from the current UTC date: one from today's date, one from the date
 * of the latest 08:00 and one from the date of the latest 16:00. Each date becomes a day count
 * since 1 January 2000, is reduced modulo 16 and is shifted into its own band of 16 channels. The
 * results therefore fall in 1–16, 17–32 and 33–48.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ChannelCalculator
    {
        private const uint CHANNEL_GROUP_OFFSET = 28800U;
        private const uint CHANNEL_GROUP_SIZE = 16U;

        public byte[] DetermineChannels()
        {
            return this.DetermineChannels(DateTime.UtcNow);
        }
        public byte[] DetermineChannels(DateTime utcNow)
        {
            // Only the date parts are used and DateTimeKind is not checked, so the input is read
            // as UTC whatever its kind.
            DateTime dt = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan utcMidnight = dt - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            TimeSpan timestamp0800;
            TimeSpan timestamp1600;
            // From 16:00 on, both times are today's; from 08:00 on, they split between today and
            // yesterday; before 08:00, both are yesterday's.
            if (utcNow.Hour >= 16)
            {
                DateTime d = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 8, 0, 0, DateTimeKind.Utc);
                timestamp0800 = d - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                DateTime d2 = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 16, 0, 0, DateTimeKind.Utc);
                timestamp1600 = d2 - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }
            else if (utcNow.Hour >= 8)
            {
                DateTime d = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 8, 0, 0, DateTimeKind.Utc);
                timestamp0800 = d - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                DateTime d2 = utcNow - new TimeSpan(1, 0, 0, 0);
                DateTime d3 = new DateTime(d2.Year, d2.Month, d2.Day, 16, 0, 0, DateTimeKind.Utc);
                timestamp1600 = d3 - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }
            else
            {
                DateTime d = utcNow - new TimeSpan(1, 0, 0, 0);
                DateTime d2 = new DateTime(d.Year, d.Month, d.Day, 8, 0, 0, DateTimeKind.Utc);
                timestamp0800 = d2 - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                DateTime d3 = new DateTime(d.Year, d.Month, d.Day, 16, 0, 0, DateTimeKind.Utc);
                timestamp1600 = d3 - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            }

            // Slot 0 holds today's midnight, slot 1 the latest 08:00 and slot 2 the latest 16:00.
            uint epoch0000 = (uint)utcMidnight.TotalSeconds;
            uint epoch0800 = (uint)timestamp0800.TotalSeconds;
            uint epoch1600 = (uint)timestamp1600.TotalSeconds;
            var epochs = new uint[] { epoch0000, epoch0800, epoch1600 };
            byte[] channels = new byte[3];

            for (byte i = 0; i <= 2; i++)
            {
                uint value;
                // Subtracting 8 hours times the slot index takes the 08:00 and 16:00 times back to
                // their day's midnight; if this would wrap below zero, 0 is used.
                value = epochs[i] - (CHANNEL_GROUP_OFFSET * i);
                if (value > epochs[i])
                    value = 0;

                value = (value / 86400U) % CHANNEL_GROUP_SIZE; // Well use 16 as our daily channel allocation - 1 since 0 is reserved
                // For example, at 2000-01-03 10:00 UTC the day counts are 2, 2 and 1, giving
                // channels 3, 19 and 34.
                value += 1U + (i * CHANNEL_GROUP_SIZE);
                channels[i] = (byte)value;
            }

            return channels;
        }
    }
}
