/*
 * Holds the helpers shared by all three test classes and tests the ME IR communications facade
 * against an endpoint played in memory. Answering picks the reply whose first byte equals the
 * request type, so replies can be listed in any order and a repeated request gets the same reply
 * again. Messages removes the frame wrapping, so tests compare only type and payload. The tests
 * check parsed values and the exact requests written, and a reflection sweep checks that every
 * interface method rejects a reply of the wrong type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvaVo.FieldSoftware.OrionMe;
using Xunit;
using static CalvaVo.FieldSoftware.Tests.OrionMeEndpoint;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// An ME endpoint on the IR link, played in memory: it answers a request with the reply given
    /// for its type (the reply's type byte followed by its body).
    /// </summary>
    internal static class OrionMeEndpoint
    {
        /// <summary>
        /// Returns the params array itself, giving a short byte-array literal for request and reply
        /// bytes.
        /// </summary>
        public static byte[] B(params byte[] bytes)
        {
            return bytes;
        }

        public static MemoryLink Answering(params byte[][] replies)
        {
            // A request with no matching reply makes First throw inside the device callback.
            return new MemoryLink(0x4B, (type, payload) => replies.First(reply => reply[0] == type));
        }

        /// <summary>The type and payload of every request written.</summary>
        public static byte[][] Messages(MemoryLink link)
        {
            // Drops the three header bytes and the one trailing byte: for example B(0xB4, 0x01,
            // 0x00, 0x01, 0x02) leaves B(0x01).
            return link.Written.Select(frame => frame.Skip(3).Take(frame.Length - 4).ToArray()).ToArray();
        }
    }

    public class OrionMeIRTests
    {
        [Fact]
        public void ReadsAndSetsIdentity()
        {
            // Each reply starts with the type byte of the request it answers.
            var link = Answering(B(0x01, 3, 7, 1), B(0x05, 0x15, 0xCD, 0x5B, 0x07), B(0x06, 0xFE));
            var me = new OrionMeIRCommunications(link);
            var version = me.GetFirmwareVersion();
            Assert.Equal("3 7 OrionCE", $"{version.Major} {version.Minor} {version.Type}");
            // 0x15 0xCD 0x5B 0x07 little-endian is 0x075BCD15, which is 123456789; Unit.Second
            // goes out as 0x01.
            Assert.Equal(123456789u, me.GetSerialNumber(Unit.Second));
            // A set reply of 0xFE parses as ChecksumError, 0xFF as CommandFailed and 0x00 as Ok.
            Assert.Equal(SetResponse.ChecksumError, me.SetSerialNumber(Unit.First, 123456789));
            // The whole first frame is pinned here; Messages checks only the type and payload of
            // every frame.
            Assert.Equal(B(0xB4, 0x01, 0x00, 0x01, 0x02), link.Written[0]);
            Assert.Equal(new[] { B(0x01), B(0x05, 0x01), B(0x06, 0x00, 0x15, 0xCD, 0x5B, 0x07) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsClockCountedFrom2000()
        {
            // 0x2D24BD00 is 757,382,400 seconds, which is 8,766 days after 2000-01-01, landing on
            // 2024-01-01.
            var link = Answering(B(0x03, 0x00, 0xBD, 0x24, 0x2D), B(0x04, 0x00));
            var me = new OrionMeIRCommunications(link);
            Assert.Equal(new DateTime(2024, 1, 1), me.GetCurrentTime());
            // One second later the count is 0x2D24BD01, written little-endian as 0x01 0xBD 0x24
            // 0x2D.
            Assert.Equal(SetResponse.Ok, me.SetCurrentTime(new DateTime(2024, 1, 1, 0, 0, 1, DateTimeKind.Utc)));
            Assert.Equal(new[] { B(0x03), B(0x04, 0x01, 0xBD, 0x24, 0x2D) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsReadings()
        {
            // Readings are 32-bit little-endian: 0xE8 0x03 is 1000, and 0x000F4240 is 1,000,000.
            var link = Answering(B(0x0F, 0xE8, 0x03, 0, 0), B(0x10, 0x00), B(0x11, 0x40, 0x42, 0x0F, 0x00));
            var me = new OrionMeIRCommunications(link);
            Assert.Equal(1000u, me.GetCurrentReading(Unit.Second));
            Assert.Equal(SetResponse.Ok, me.SetCurrentReading(Unit.Second, 1000));
            Assert.Equal(1000000u, me.GetMobileTimeSyncedReading(Unit.First));
            Assert.Equal(new[] { B(0x0F, 0x01), B(0x10, 0x01, 0xE8, 0x03, 0, 0), B(0x11, 0x00) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsElcdExtendedStatus()
        {
            // Programmed, tamper, leak; ELCD, bad encoder; meter, unit, dials and encoder; reverse
            // flow total; flow rate; encoder removal and tamper.
            var link = Answering(B(0x13, 0x25, 0x83, 0x1B, 0x02, 0x0B, 0x45, 0x23, 0x01, 0xFF, 0xA1), B(0x14, 0x00));
            // Ten status bytes follow the type; bytes 6 to 8 give the reverse-flow total 0x012345,
            // which is 74565, and 0xFF gives a flow rate of -1.
            var me = new OrionMeIRCommunications(link);
            var status = Assert.IsType<ELCDExtendedStatus>(me.GetExtendedStatus(Unit.Second));
            Assert.Equal(new[] { true, true, true, false, true, true, true }, new[] { status.Programmed, status.Tamper, status.Leak, status.ReverseFlow, status.BadEncoder, status.EncoderRemoval, status.EncoderTamper });
            Assert.Equal(
                "ELCD FiveEighthInchESeries Gallon 6 SensusProtocol 74565 -1",
                $"{status.EndpointType} {status.MeterSizeAndType} {status.UnitOfMeasure} {status.Dials} {status.EncoderType} {status.ReverseFlowTotal} {status.FlowRate}");
            // Only this one flag changes, so the set request must repeat the other bytes
            // unchanged.
            status.ReverseFlow = true;
            Assert.Equal(SetResponse.Ok, me.SetExtendedStatus(status, Unit.Second));
            // Reverse flow goes to byte 0 bit 3 and its copy in byte 9 bit 4.
            Assert.Equal(new[] { B(0x13, 0x01), B(0x14, 0x01, 0x2D, 0x83, 0x1B, 0x02, 0x0B, 0x45, 0x23, 0x01, 0xFF, 0xB1) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsOperatingAndRepeaterModes()
        {
            // Operating-mode byte 0x02 reads as MobileMode and repeater byte 0x05 as
            // DiscoveryMode.
            var link = Answering(B(0x1B, 0x02), B(0x1C, 0x00), B(0x3B, 0x05), B(0x3C, 0xFF));
            var me = new OrionMeIRCommunications(link);
            Assert.Equal(OperatingMode.MobileMode, me.GetOperatingMode());
            Assert.Equal(SetResponse.Ok, me.SetOperatingMode(OperatingMode.FixedMode));
            Assert.Equal(RepeaterOperationalMode.DiscoveryMode, me.GetRepeaterOperationalMode());
            Assert.Equal(SetResponse.CommandFailed, me.SetRepeaterOperationalMode(RepeaterOperationalMode.CEtoSEFixedMode));
            // FixedMode goes out as 0x03 and CEtoSEFixedMode as 0x04.
            Assert.Equal(new[] { B(0x1B), B(0x1C, 0x03), B(0x3B), B(0x3C, 0x04) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsPowerLevelsAndFrequencyCalibration()
        {
            var link = Answering(B(0x17, 6), B(0x18, 0xFF), B(0x15, 5), B(0x16, 0), B(0x88, 1), B(0x89, 0xFE), B(0x2E, 0xF6), B(0x2F, 0));
            var me = new OrionMeIRCommunications(link);
            // All four reads run before any set because each array expression finishes before the
            // next statement, which the request order below confirms.
            Assert.Equal(B(6, 5, 1, 0xF6), B(me.GetFixedPowerLevel(), me.GetMobilePowerLevel(), me.GetNarrowbandPowerLevel(), me.GetFrequencyCalibration()));
            Assert.Equal(
                new[] { SetResponse.CommandFailed, SetResponse.Ok, SetResponse.ChecksumError, SetResponse.Ok },
                new[] { me.SetFixedPowerLevel(6), me.SetMobilePowerLevel(5), me.SetNarrowbandPowerLevel(1), me.SetFrequencyCalibration(0xF6) });
            Assert.Equal(new[] { B(0x17), B(0x15), B(0x88), B(0x2E), B(0x18, 6), B(0x16, 5), B(0x89, 1), B(0x2F, 0xF6) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsMobileScheduleTransmitModeAndTimeSlot()
        {
            // The mobile schedule is two 16-bit little-endian values: interval 15 and start 300.
            var link = Answering(B(0x0D, 0x0F, 0x00, 0x2C, 0x01), B(0x0E, 0x00), B(0x8A, 0x01, 0x01), B(0x8B, 0x00), B(0x07, 0x7F, 0x70), B(0x08, 0x00));
            var me = new OrionMeIRCommunications(link);
            var schedule = me.GetMobileSchedule();
            Assert.Equal("15 300", $"{schedule.MobileInterval} {schedule.MobileStart}");
            // 30 and 600 go out as 0x1E 0x00 and 0x58 0x02.
            Assert.Equal(SetResponse.Ok, me.SetMobileSchedule(new MobileScheduleData(30, 600)));
            var mode = me.GetMobileTransmitMode();
            Assert.Equal("Long FHSS", $"{mode.PreambleType} {mode.TransmitMode}");
            Assert.Equal(SetResponse.Ok, me.SetMobileTransmitMode(new TransmitModeData { PreambleType = PreambleType.Short, TransmitMode = TransmitMode.Mode3 }));
            // 0x7F 0x70 little-endian is 0x707F, which is 28799.
            Assert.Equal(28799, me.GetTransmitTimeSlot());
            Assert.Equal(SetResponse.Ok, me.SetTransmitTimeSlot(28799));
            // Above 28799 the slot is refused before anything is sent.
            Assert.Throws<ApplicationException>(() => me.SetTransmitTimeSlot(28800));
            // The refused slot 28800 sends nothing, so the last request is the accepted set of
            // 28799.
            Assert.Equal(new[] { B(0x0D), B(0x0E, 0x1E, 0x00, 0x58, 0x02), B(0x8A), B(0x8B, 0x00, 0x02), B(0x07), B(0x08, 0x7F, 0x70) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsRepeaterAssignedEndpoints()
        {
            // Each endpoint is four bytes little-endian: 0x00BC614E is 12345678 and 0x075BCD15 is
            // 123456789.
            var link = Answering(B(0x2A, 0x4E, 0x61, 0xBC, 0x00, 0x15, 0xCD, 0x5B, 0x07), B(0x2B, 0x00));
            var me = new OrionMeIRCommunications(link);
            Assert.Equal(new uint[] { 12345678, 123456789 }, me.GetAssignedEndpoints());
            Assert.Equal(SetResponse.Ok, me.SetAssignedEndpoints(new uint[] { 1, 0x01020304 }));
            Assert.Equal(new[] { B(0x2A), B(0x2B, 1, 0, 0, 0, 4, 3, 2, 1) }, Messages(link));
        }

        [Fact]
        public void GetsAndSetsGen2ProfileAndAdeScanIntervals()
        {
            // The profile interval is one byte (15), while the ADE scan interval is two bytes
            // (0x012C, which is 300).
            var link = Answering(B(0x09, 0x0F), B(0x0A, 0x00), B(0x0B, 0x2C, 0x01), B(0x0C, 0x00));
            var me = new OrionMeIRCommunications(link);
            Assert.Equal(15, me.GetProfileInterval());
            Assert.Equal(SetResponse.Ok, me.SetProfileInterval(60));
            Assert.Equal(300, me.GetADEScanInterval());
            Assert.Equal(SetResponse.Ok, me.SetADEScanInterval(600));
            Assert.Equal(new[] { B(0x09), B(0x0A, 0x3C), B(0x0B), B(0x0C, 0x58, 0x02) }, Messages(link));
        }

        [Fact]
        public void RefusesRepliesOfAnotherTypeAndBadValues()
        {
            // Every call, answered under the next type up as a reply to another request would be.
            var arguments = new Dictionary<Type, object>
            {
                { typeof(DateTime), new DateTime(2024, 1, 1) }, { typeof(byte[]), new byte[1] }, { typeof(IList<uint>), new uint[0] },
                { typeof(Status), Status.Parse(new byte[10]) }, { typeof(MobileScheduleData), new MobileScheduleData() }, { typeof(TransmitModeData), new TransmitModeData() },
            };
            foreach (var method in typeof(IOrionMeIRCommunications).GetMethods())
            {
                // One shared twelve-byte reply whose first byte is overwritten each request, so
                // the body is always long enough and only the type is wrong.
                var reply = new byte[12];
                var me = new OrionMeIRCommunications(new MemoryLink(0x4B, (type, payload) => { reply[0] = (byte)(type + 1); return reply; }));
                // Parameters not in the dictionary, such as numbers and enums, get their default
                // value from Activator.
                var values = method.GetParameters().Select(item => arguments.TryGetValue(item.ParameterType, out var value) ? value : Activator.CreateInstance(item.ParameterType));
                // Reflection wraps what the method throws in TargetInvocationException, so the
                // check looks at the inner exception.
                var error = Assert.Throws<TargetInvocationException>(() => method.Invoke(me, values.ToArray()));
                Assert.IsType<ApplicationException>(error.InnerException);
            }

            // A silent endpoint, a list that is not whole endpoint numbers, a time before 2000.
            Assert.Throws<TimeoutException>(() => new OrionMeIRCommunications(new MemoryLink(0x4B, null)).GetFirmwareVersion());
            // Five bytes cannot be split into whole four-byte endpoint numbers.
            Assert.Throws<ApplicationException>(() => new OrionMeIRCommunications(Answering(B(0x2A, 1, 2, 3, 4, 5))).GetAssignedEndpoints());
            var link = Answering(B(0x04, 0x00));
            // The date is refused before any request, which the empty Written list confirms.
            Assert.Throws<ArgumentOutOfRangeException>(() => new OrionMeIRCommunications(link).SetCurrentTime(new DateTime(1999, 12, 31)));
            Assert.Empty(link.Written);
        }

        [Fact]
        public void WakesEndpointWithPreambleAndWakeByte()
        {
            var reply = B(0x00);
            // The callback reads reply through the closure, so reassigning it below changes what
            // the endpoint answers.
            var link = new MemoryLink(0x4B, (type, payload) => reply);
            new OrionMeIRCommunications(link);
            var sender = Assert.IsType<OrionMeWakeUpSender>(link.WakeupSender);
            Assert.True(sender.Wakeup(link));
            // The ME wake-up is one write of 1000 zero bytes followed by 0x95.
            Assert.Equal(new byte[1000].Concat(B(0x95)), link.Written.Single());
            // A reply of 0x06 counts as a failed wake-up, and a null reply (silence) does as well.
            reply = B(0x06);
            Assert.False(sender.Wakeup(link));
            reply = null;
            Assert.False(sender.Wakeup(link));
        }
    }
}
