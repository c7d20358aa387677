/*
 * Holds one 7-byte test sample: a little-endian seconds count from the ME epoch, a channel byte
 * and two RSSI bytes. The stream constructor marks the block complete only when no field holds its
 * all-ones value. The parameterless constructor builds an incomplete block with its byte fields at
 * 0xFF and the date left at its default.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CommunicationTestDataBlock
    {
        DateTime dateTime;
        byte channel;
        byte gwRSSI;
        byte endpointRSSI;

        bool complete;

        public CommunicationTestDataBlock()
        {
            channel = 0xFF;
            gwRSSI = 0xFF;
            endpointRSSI = 0xFF;

            complete = false;
        }

        public CommunicationTestDataBlock(Stream stream)
        {
            UInt32 timeStamp = stream.ReadLittleEndianUInt32();

            dateTime = METime.SecondsToMETime(timeStamp);

            // At end of stream ReadByte returns -1, which the cast turns into 0xFF, so a short
            // stream gives an incomplete block.
            channel = (byte)stream.ReadByte();
            gwRSSI = (byte)stream.ReadByte();
            endpointRSSI = (byte)stream.ReadByte();
            
            // A single all-ones field makes the block incomplete, for example a valid time with
            // channel 0xFF.
            complete = 
                timeStamp != UInt32.MaxValue &&
                channel != 0xFF &&
                gwRSSI != 0xFF &&
                endpointRSSI != 0xFF;
        }

        public DateTime BlockDateTime
        {
            get { return dateTime; }
        }

        public byte Channel
        {
            get { return channel; }
        }

        public byte GwRSSI
        {
            get { return gwRSSI; }
        }

        public byte EndpointRSSI
        {
            get { return endpointRSSI; }
        }

        public bool Complete
        {
            get { return complete; }
        }
    }
}
