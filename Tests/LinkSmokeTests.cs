using CalvaVo.FieldSoftware.LCDEncoder;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests
{
    public class LinkSmokeTests
    {
        [Fact]
        public void ReadsMeterReading()
        {
            var link = new MemoryLink(0x28, (type, payload) => new byte[] { 0x01, 0x56, 0x34, 0x12, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            var reading = new LCDEncoderCommunications(link).GetMeterReading();
            Assert.Equal(123456UL, reading.Reading);
            Assert.Equal(new byte[] { 0x82, 0x01, 0x00, 0x11, 0x12 }, link.Written[0]);
        }
    }
}
