/*
 * Holds receive-test parameters and writes them as an 8-byte request body: a test type byte, a
 * channel byte, a 16-bit timeout and a 32-bit serial number, both little-endian.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ReceiveTestData
    {
        public ReceiveTestData() { }

        public enum RXTest
        {
            ConstantReceiveTest = 0x0,
            EdpointMessageMobileDataRate = 0x1,
            MobileMessageDataRate = 0x2,
            EndpointMessageFixedDataRate = 0x3,
            GatewayMessageFixedDataRate = 0x4,
        }

        public RXTest RxTest { get; set; }
        public byte Channel { get; set; }
        public ushort Timeout { get; set; }
        public uint SerialNumber { get; set; }

        public void WriteTo(Stream stream)
        {
            // Only the low byte of the test type is written; every listed value fits in it.
            stream.WriteByte((byte)this.RxTest);
            stream.WriteByte(this.Channel);
            stream.WriteLittleEndian(this.Timeout);
            stream.WriteLittleEndian(this.SerialNumber);
        }
    }
}
