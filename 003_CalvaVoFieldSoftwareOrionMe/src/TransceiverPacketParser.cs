/*
 * Splits transceiver bytes into framing packets and hands each parsed result to the handler given
 * at construction. Process appends new bytes to an internal buffer and resumes where the last call
 * stopped. With no packet pending, bytes pass through a four-byte window until it ends with a
 * known header, which builds an ME or CE framing packet. With a packet pending, that packet reads
 * its length and processes itself once enough bytes are buffered. Bytes not yet parsed stay
 * buffered for the next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class TransceiverPacketParser
    {
        public TransceiverPacketParser(Action<ParsedTransceiverReceivedPacket> receivedHandler)
        {
            this.receivedHandler = receivedHandler;
            this.possibleHeaders = new List<ProtocalHeader>();
            this.possibleHeaders.Add(new ProtocalHeader(new byte[] { 0xEC, 0x62, 0xEC, 0x62 }, CreateMeFramingPacket));
            this.possibleHeaders.Add(new ProtocalHeader(new byte[] { 0xD3, 0x91, 0xD3, 0x91 }, CreateMeFramingPacket));
            // List order matters: FirstOrDefault takes the first match, and a window ending 80 54
            // 3D also ends 54 3D, so the longer header must come first.
            this.possibleHeaders.Add(new ProtocalHeader(new byte[] { 0x80, 0x54, 0x3D }, CreateCeFramingPacket));
            this.possibleHeaders.Add(new ProtocalHeader(new byte[] { 0x54, 0x3D }, CreateCeFramingPacket));

            this.rawData = new MemoryStream();
            // The window holds four bytes, the length of the longest header.
            this.pendingHeader = new SlidingBuffer(4);
        }

        private TransceiverFramingPacket CreateCeFramingPacket(IEnumerable<byte> headerBuffer)
        {
            return new CeTransceiverFramingPacket(headerBuffer);
        }

        private TransceiverFramingPacket CreateMeFramingPacket(IEnumerable<byte> headerBuffer)
        {
            return new MeTransceiverFramingPacket(headerBuffer);
        }

        private Action<ParsedTransceiverReceivedPacket> receivedHandler;
        private const int MaxDynamicBufferSpace = 4096;

        private SlidingBuffer pendingHeader;

        private class ProtocalHeader
        {
            public ProtocalHeader(byte[] value, Func<IEnumerable<byte>, TransceiverFramingPacket> builder)
            {
                this.Value = value;
                this.Builder = builder;
            }

            public byte[] Value { get; set; }
            public Func<IEnumerable<byte>, TransceiverFramingPacket> Builder { get; set; }
        }

        private List<ProtocalHeader> possibleHeaders;

        private MemoryStream rawData;
        private TransceiverFramingPacket pendingPacket;

        public void Process(byte[] buffer)
        {
            // Writing moves the position to the end; it is restored so that parsing starts at the
            // first unread byte.
            var curPos = this.rawData.Position;

            this.rawData.Seek(0, SeekOrigin.End);
            this.rawData.Write(buffer, 0, buffer.Length);

            bool keepParsing = true;

            this.rawData.Position = curPos;

            while (this.rawData.NotAtEnd() && keepParsing)
            {
                if (this.pendingPacket == null)
                {
                    int toEval = this.rawData.ReadByte();
                    this.pendingHeader.Push(toEval);

                    var pending = this.possibleHeaders.FirstOrDefault(item => this.pendingHeader.SequenceEndsWith(item.Value));
                    if (pending != null)
                    {
                        // The builder gets the matched header bytes, and the window is flushed so
                        // those bytes cannot match again.
                        this.pendingPacket = pending.Builder(pending.Value);
                        this.pendingHeader.Flush();
                    }
                }
                else
                {
                    if (this.pendingPacket.ReadLength(this.rawData) && this.pendingPacket.CheckSize(this.rawData))
                    {
                        this.pendingPacket.Process(this.rawData, this.receivedHandler);
                        this.pendingPacket = null;
                    }
                    else
                    {
                        // There is not enough data yet: the pending packet is kept, and the next
                        // call resumes it.
                        keepParsing = false;
                    }
                }
            }

            // The buffer is cleared only with no packet pending; the loop then stopped at the end
            // of the data, so no unread byte is lost.
            if (this.rawData.Position > MaxDynamicBufferSpace && this.pendingPacket == null)
            {
                this.rawData.SetLength(0);
            }
        }
    }
}
