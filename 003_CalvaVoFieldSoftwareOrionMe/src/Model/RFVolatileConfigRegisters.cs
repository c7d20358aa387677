/*
 * Holds six opaque register bytes that are read from a reply stream and written back unchanged in
 * the same order; the default constructor starts them all at zero.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.Model
{
    public class RFVolatileConfigRegisters
    {
        const int sizeOfData = 6;

        private byte[] data;

        public RFVolatileConfigRegisters()
        {
            data = new byte[sizeOfData];
        }

        public RFVolatileConfigRegisters(Stream responseStream)
        {
            data = new byte[sizeOfData];
            // An exhausted stream gives -1, which is stored as 0xFF.
            for (int index = 0; index < sizeOfData; ++index)
                data[index] = (byte)responseStream.ReadByte();
        }

        public void writeToStream(Stream body)
        {
            for (int index = 0; index < sizeOfData;++index)
            {
                body.WriteByte(data[index]);
            }
        }
    }
}
