/*
 * Parses an interval history block from a transceiver frame and can build two packets from one
 * frame that share a block number. The block number is read as one byte for message types 0x39 and
 * 0x49 and as a little-endian 16-bit value otherwise. When another packet is passed in, its block
 * number is reused and no number is read. CreateDual builds the first packet, then a second from
 * the same frame, and marks them with AdujstSerialNumber true and false.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class IntervalHistoryReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public IntervalHistoryReceivedPacket(MeTransceiverFramingPacket framingPacket)
            : this(framingPacket, null)
        { }

        protected IntervalHistoryReceivedPacket(MeTransceiverFramingPacket framingPacket, IntervalHistoryReceivedPacket other)
            : base(framingPacket)
        {
            Stream payload = framingPacket.Payload;

            //grab duel packet block number is shared
            UInt16 blockNumber =  other == null ? (IsGen2 ? (UInt16)payload.ReadByte() : payload.ReadLittleEndianUInt16()) : other.Block.BlockNumber;
            Block = new IntervalHistoryBlock(payload, blockNumber);
        }

        public IntervalHistoryBlock Block { get; private set; }

        public bool IsGen2
        {
            get
            {
                // These two message types carry a one-byte block number; every other type carries
                // two bytes.
                return MessageType == 0x39 || MessageType == 0x49;
            }
        }

        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeTransceiverFramingPacket framingPacket)
        {
            List<ParsedTransceiverReceivedPacket> results = new List<ParsedTransceiverReceivedPacket>();

            IntervalHistoryReceivedPacket first = new IntervalHistoryReceivedPacket(framingPacket);
            // Order matters here: the second packet takes its block number from first, so first
            // has to be built before it.
            results.Add(first.AdujstSerialNumber(true));
            results.Add(new IntervalHistoryReceivedPacket(framingPacket, first).AdujstSerialNumber(false));

            return results;
        }
    }
}
