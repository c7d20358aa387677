/*
 * Holds 41 register bytes as an opaque block. They are read one at a time from a reply stream and
 * written back byte for byte in the same order; the default constructor fills them with zeros.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class RfConfigRegisters
    {
        const int sizeOfData = 41;

        private byte[] data;

        public RfConfigRegisters()
        {
            data = new byte[sizeOfData];
        }

        public RfConfigRegisters(Stream responseStream)
        {
            data = new byte[sizeOfData];
            for (int index = 0; index < sizeOfData; ++index)
                data[index] = (byte)responseStream.ReadByte();
        }

        public void writeToStream(Stream body)
        {
            for (int index = 0; index < sizeOfData; ++index)
            {
                body.WriteByte(data[index]);
            }
        }
    }
}
