/*
 * Parses a communication test record: two little-endian 16-bit header values, then exactly 16
 * blocks read in order by CommunicationTestDataBlock.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CommunicationTestData
    {
        /// <summary>
        /// At 7 bytes per block, the record is 4 + 16 × 7 = 116 bytes, whatever blocksAvailable
        /// says.
        /// </summary>
        const int blocksInPacket = 16;
        UInt16 blocksAvailable;
        UInt16 index;

        CommunicationTestDataBlock[] blocks;

        public CommunicationTestData(Stream stream)
        {
            blocksAvailable = stream.ReadLittleEndianUInt16();
            index = stream.ReadLittleEndianUInt16();

            blocks = new CommunicationTestDataBlock[blocksInPacket];

            // read every block in the packet
            for(int i = 0; i < blocksInPacket; i++){
                blocks[i] = new CommunicationTestDataBlock(stream);
            }
        }
    }
}
