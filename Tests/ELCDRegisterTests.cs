/*
 * Checks two exchanges of ELCDRegisterCommunications against a link with a fixed reply: the
 * manufacturing read and the meter reading write. Each test compares both the parsed fields and
 * the bytes sent.
 */
using System.Linq;
using CalvaVo.FieldSoftware.LCDRegister;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests
{
    public class ELCDRegisterTests
    {
        [Fact]
        public void ReadsManufacturingInformation()
        {
            // The serial 89 67 45 23 01 is BCD with the low byte first, giving 123456789; 34 12
            // reads as 0x1234, which is 4660.
            var block = LCDEncoderTests.Hex("05 8967452301 8877665544332211 0C 18 3412 07 1E");
            var link = new MemoryLink(0x28, (type, payload) => new byte[] { 0x02 }.Concat(block).ToArray());
            var information = new ELCDRegisterCommunications(link).GetManufacturingInformation();
            Assert.Equal(new byte[] { 0x12 }, link.LastMessage);
            Assert.Equal(
                "5 123456789 1122334455667788 12 24 4660 7 30",
                string.Join(" ", information.LockLevel, information.SerialNumber, information.ManufacturingNumber.ToString("X"), information.ManufacturingWeek, information.ManufacturingYear, information.LifeTimer, information.ProductVersion, information.AlarmDays));
        }

        [Fact]
        public void WritesMeterReading()
        {
            var link = new MemoryLink(0x28, (type, payload) => new byte[] { 0x00, 0x06 });
            var response = new ELCDRegisterCommunications(link).SetMeterReading(new MeterReading { Reading = 1234567890123456, ReverseReading = 42 });
            Assert.Equal(ProgramResponse.Success, response);
            // Both readings go out as 16-digit BCD, low byte first, so 42 becomes 42 00 00 00 00
            // 00 00 00.
            Assert.Equal(LCDEncoderTests.Hex("01 5634129078563412 4200000000000000"), link.LastMessage);
        }
    }
}
