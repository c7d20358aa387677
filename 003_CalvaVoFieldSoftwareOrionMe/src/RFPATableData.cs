//Sample class that would be used to configure paTable values.
//To set this value we'd write with the "Set RF Volatile Registers" as oppose to TBD"Set RF Paremeters Comand" 
//The data paramter will actually come in that way, we've just left the details out 
//due to not needing them at the moment.
using System.IO;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    /// <summary>
    /// Six-byte PA table kept as an opaque block.
    /// </summary>
    public class RFPATableData
    {
        private const int sizeOfData = 6;
        private byte[] data;

        public RFPATableData()
        {
            data = new byte[sizeOfData];
        }

        public RFPATableData(Stream responseStream)
        {
            // 6 byte Pa table dependent on furture part needs a opaque type
            data = new byte[sizeOfData];
            // Reads exactly 6 bytes. writeToStream writes them back in the same order.
            int count = 0;
            while (count < sizeOfData)
            {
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
