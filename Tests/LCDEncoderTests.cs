/*
 * Runs every block read and every settable block write of LCDEncoderCommunications against
 * Register, an in-memory link that answers from one block. A read is checked by joining its parsed
 * fields into one line of text and by the one-byte request it sent. A write reads the block and
 * writes the same object back, and must send the block's bytes unchanged. This catches a field
 * that parses but does not serialize back the same. The last two tests cover the status and
 * reply-type checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.LCDEncoder;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests
{
    public class LCDEncoderTests
    {
        // Each block as the register sends it; multi-byte fields are chosen so that a wrong byte
        // order, BCD nibble order or field order shows in the parsed values.
        private const string Manufacturing = "41 8967452301 8877665544332211 0C 18 3412 07 1E";
        /// <summary>
        /// 78 56 34 12 and 21 43 65 87 are BCD for 12345678 and 87654321, and 76 98 gives 9876. The
        /// eight display-model bytes read as 0xA9000000, the three status bytes as 0x010203, and 5A
        /// is 90.
        /// </summary>
        private const string Configuration = "78563412 21436587 7698 01 02 03 04 05 06 000000A900000000 030201 5A";
        private const string Reading = "5634129078563412 4200000000000000";
        /// <summary>
        /// Pairs are little-endian, so 01 02 is 0x0201, which is 513.
        /// </summary>
        private const string Alarms = "0102 0304 0506 0708 09 0A 0B 0C";
        /// <summary>
        /// The four bytes 07 08 09 0A read as 0xA090807.
        /// </summary>
        private const string Output = "78563412 0102 0304 0506 0708090A 0B0C 0D0E 0F10";
        private const string Tamper = "0102 0304 05";
        private const string Sensors = "0102 0304 0506 0708 090A 0B0C";

        private static readonly Dictionary<byte, Func<LCDEncoderCommunications, string>> Reads = new Dictionary<byte, Func<LCDEncoderCommunications, string>>
        {
            { 0x12, c => { var m = c.GetManufacturingInformation(); return Join(m.EncoderType, m.Locked, m.SerialNumber, m.ManufacturingNumber.ToString("X"), m.ManufacturingWeek, m.ManufacturingYear, m.LifeTimer, m.ProductVersion, m.AlarmDays); } },
            { 0x13, c => { var m = c.GetMeterConfiguration(); return Join(m.TotalIncrement, m.RateIncrement, m.RatePercentIncrement, m.RateInformation, m.RateDecimal, m.TotalDecimal, m.Brackets, m.ProgramWeek, m.ProgramYear, m.DisplayModel.ToString("X"), m.StatusBytes.ToString("X6"), m.Configuration); } },
            { 0x11, c => { var m = c.GetMeterReading(); return Join(m.Reading, m.ReverseReading, m.DeviceReading); } },
            { 0x15, c => { var m = c.GetAlarmConfiguration(); return Join(m.ReverseFlowThreshold, m.LeakThreshold, m.NoUsageThreshold, m.NoUsageTime, m.TemperatureControl, m.LowTemperatureSetPoint, m.HighTemperatureSetPoint, m.Alarms); } },
            { 0x16, c => { var m = c.GetOutputDefinition(); return Join(m.ScaledOutputQuantity, m.ScaledOutputPulse, m.ScaledOutputPulseTime, m.SetPoint, m.FlowRate.ToString("X"), m.Dampening, m.Hysteresis, m.SlowestMagnetTime); } },
            { 0x17, c => { var m = c.GetMagneticTamperSet(); return Join(m.BiasLimit, m.RemovalLimit, m.TemperatureOffset); } },
            { 0x18, c => { var m = c.GetSensorLevel(); return Join(m.Sensor1PositiveRead, m.Sensor1NegativeRead, m.Sensor2PositiveRead, m.Sensor2NegativeRead, m.Sensor3PositiveRead, m.Sensor3NegativeRead); } },
        };

        // Read, modify nothing, write back: the program's read-then-apply path.
        private static readonly Dictionary<byte, Func<LCDEncoderCommunications, ProgramResponse>> Writes = new Dictionary<byte, Func<LCDEncoderCommunications, ProgramResponse>>
        {
            { 0x02, c => c.SetManufacturingInformation(c.GetManufacturingInformation()) },
            { 0x03, c => c.SetMeterConfiguration(c.GetMeterConfiguration()) },
            { 0x01, c => c.SetMeterReading(c.GetMeterReading()) },
            { 0x05, c => c.SetAlarmConfiguration(c.GetAlarmConfiguration()) },
            { 0x06, c => c.SetOutputDefinition(c.GetOutputDefinition()) },
            { 0x07, c => c.SetMagneticTamperSet(c.GetMagneticTamperSet()) },
        };

        [Theory]
        [InlineData(0x12, Manufacturing, "LCDEncoderWith420 True 123456789 1122334455667788 12 24 4660 7 30")]
        [InlineData(0x13, Configuration, "12345678 87654321 9876 1 2 3 4 5 6 A9000000 010203 90")]
        [InlineData(0x11, Reading, "1234567890123456 42 345678901")]
        [InlineData(0x15, Alarms, "513 1027 1541 2055 9 10 11 12")]
        [InlineData(0x16, Output, "12345678 513 1027 1541 A090807 3083 3597 4111")]
        [InlineData(0x17, Tamper, "513 1027 5")]
        [InlineData(0x18, Sensors, "513 1027 1541 2055 2569 3083")]
        public void ReadsEachBlock(byte request, string block, string expected)
        {
            var link = Register(block, 0x06);
            Assert.Equal(expected, Reads[request](new LCDEncoderCommunications(link)));
            Assert.Equal(new[] { request }, link.LastMessage);
        }

        [Theory]
        [InlineData(0x02, Manufacturing, Manufacturing)]
        [InlineData(0x03, Configuration, Configuration)]
        [InlineData(0x01, Reading, Reading)]
        [InlineData(0x05, Alarms, Alarms)]
        [InlineData(0x06, Output, Output)]
        [InlineData(0x07, Tamper, Tamper)]
        public void WritesEachSettableBlockBack(byte request, string block, string sent)
        {
            var link = Register(block, 0x06);
            Assert.Equal(ProgramResponse.Success, Writes[request](new LCDEncoderCommunications(link)));
            // A write frame is its request type followed by the block exactly as it was read.
            Assert.Equal(new[] { request }.Concat(Hex(sent)), link.LastMessage);
        }

        [Fact]
        public void ChecksumFailureStatusIsReturned()
        {
            // Status 0x62 in the type-0x00 reply maps to ChecksumFailure, while 0x06 maps to
            // Success.
            var encoder = new LCDEncoderCommunications(Register(Reading, 0x62));
            Assert.Equal(ProgramResponse.ChecksumFailure, encoder.SetMeterReading(new MeterReading()));
        }

        [Fact]
        public void ReplyOfAnotherTypeThrows()
        {
            // Every reply here has type 0x02, so both the read (expecting 0x01) and the write
            // (expecting 0x00) throw, naming the type they expected.
            var encoder = new LCDEncoderCommunications(new MemoryLink(0x28, (type, payload) => new byte[] { 0x02, 0x06 }));
            Assert.Equal("Response message type mismatch. Expected: 0x01", Assert.Throws<ApplicationException>(() => encoder.GetMeterReading()).Message);
            Assert.Equal("Response message type mismatch. Expected: 0x00", Assert.Throws<ApplicationException>(() => encoder.SetMeterReading(new MeterReading())).Message);
        }

        internal static byte[] Hex(string text)
        {
            text = text.Replace(" ", string.Empty);
            // Two hex digits make a byte. An odd last digit is dropped by the integer division,
            // and a non-hex pair makes Convert.ToByte throw FormatException.
            return Enumerable.Range(0, text.Length / 2).Select(index => Convert.ToByte(text.Substring(2 * index, 2), 16)).ToArray();
        }

        /// <summary>
        /// An LCD register holding one block: reads (0x11..0x18) answer type 0x01..0x08 with it,
        /// writes answer type 0x00 with the given status.
        /// </summary>
        private static MemoryLink Register(string block, byte status)
        {
            // 0x11 is answered with 0x01 plus the block; any type below 0x10 is answered with 00
            // and the status.
            return new MemoryLink(0x28, (type, payload) => type >= 0x10 ? new[] { (byte)(type - 0x10) }.Concat(Hex(block)).ToArray() : new byte[] { 0x00, status });
        }

        private static string Join(params object[] values)
        {
            return string.Join(" ", values);
        }
    }
}
