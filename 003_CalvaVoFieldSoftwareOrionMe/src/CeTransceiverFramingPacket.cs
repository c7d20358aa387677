using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalvaVo.FieldSoftware.OrionMe
{
    /// <summary>
    /// Frame with a fixed body length: 17 bytes when the header starts with 0x80 (RSSI present),
    /// else 15.
    /// </summary>
    public class CeTransceiverFramingPacket : TransceiverFramingPacket
    {
        private bool hasRssi;
        private MemoryStream rawData;

        public CeTransceiverFramingPacket(IEnumerable<byte> headerBuffer)
        {
            // The header must not be empty, because First throws on an empty sequence.
            this.hasRssi = headerBuffer.First() == 0x80;
            this.Length = this.hasRssi ? 17 : 15;
            this.rawData = new MemoryStream();

            foreach (byte data in headerBuffer)
            {
                this.rawData.WriteByte(data);
            }
        }

        public void LoadFrom(Stream stream)
        {
            byte[] data = new byte[this.Length];
            // The Read result is not checked, so CheckSize must pass first or part of the buffer
            // stays zero.
            stream.Read(data, 0, data.Length);

            this.Payload = new MemoryStream(data, false);

            // RawData keeps the header followed by the body for later use.
            this.rawData.Write(data, 0, data.Length);
        }

        public override MemoryStream RawData
        {
            get 
            {
                return this.rawData;
            }
        }

        /// <summary>
        /// Check if we have enough data to process this packet
        /// </summary>
        /// <param name="stream">Active data stream</param>
        /// <returns>True for enough data, false for more data required</returns>
        public override bool CheckSize(Stream stream)
        {
            // Example: position 5, length 15 and stream length 19 gives false, so more data is
            // needed.
            return (stream.Position + this.Length) <= stream.Length;
        }

        /// <summary>
        /// Process the framing packet
        /// </summary>
        /// <param name="stream">Transceiver data</param>
        /// <param name="receivedHandler">Handler to handle a received packet</param>
        public override void Process(Stream stream, Action<ParsedTransceiverReceivedPacket> receivedHandler)
        {
            // The time is taken before loading so it marks when processing began.
            this.PacketReceived = DateTime.UtcNow;
            this.LoadFrom(stream);

            ParsedTransceiverReceivedPacket.Signal(this, receivedHandler);
        }

        public override bool ReadLength(Stream stream)
        {
            // The length is fixed at construction, so nothing is read here.
            return true;
        }
    }
}
