using System;
using System.IO.Ports;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.OrionMe;

namespace CalvaVo.FieldSoftware.OrionMeExample
{
    /// <summary>
    /// Reads an ME endpoint's firmware version, sets its clock and reads the clock back, through
    /// an IR head on the serial port given as the first argument.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            using (var endpoint = new OrionMeIRCommunications(new ConfiguredRawIRSerialCommunications(args[0], 9600, Parity.None, 8, StopBits.One)))
            {
                FirmwareVersion version = endpoint.GetFirmwareVersion();
                Console.WriteLine("Firmware version: {0}.{1} ({2})", version.Major, version.Minor, version.Type);

                // Endpoint times are UTC, counted from 1 Jan 2000.
                DateTime time = new DateTime(2024, 6, 1, 12, 0, 0, DateTimeKind.Utc);
                Console.WriteLine("Set clock to {0:yyyy-MM-dd HH:mm:ss}: {1}", time, endpoint.SetCurrentTime(time));
                Console.WriteLine("Clock: {0:yyyy-MM-dd HH:mm:ss}", endpoint.GetCurrentTime());
            }
        }
    }
}
