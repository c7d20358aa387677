/*
 * Keeps 14 opaque status bytes, read one at a time from a response and written back unchanged by
 * writeToStream.
 */
using System.IO;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class RFStatusRegisters
    {
        private const int sizeOfData = 14;
        private byte[] data;

        public RFStatusRegisters()
        {
            data = new byte[sizeOfData];
        }

        public RFStatusRegisters(Stream responseStream)
        {
            // 14 byte status data dependent on furture part needs a opaque type
            data = new byte[sizeOfData];
			int count = 0;
			while (count < sizeOfData)
			{
				// At end of stream ReadByte gives -1, which is stored as 0xFF.
				data[count++] = (byte)responseStream.ReadByte();
			}
        }

        public void writeToStream(Stream body)
        {
            for (int x = 0; x < sizeOfData; x++)
            {
                body.WriteByte(data[x]);
            }
        }

    }
}
