/*
 * Abstract base for frames read from the transceiver stream. In CeTransceiverFramingPacket,
 * CheckSize reports whether Length bytes remain after the stream position. Its Process stamps
 * PacketReceived in UTC, reads those bytes into Payload and passes the frame with the handler to
 * ParsedTransceiverReceivedPacket.Signal.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public abstract class TransceiverFramingPacket
    {
        public abstract System.IO.MemoryStream RawData
        {
            get;
        }

        public abstract bool ReadLength(Stream stream);

        public byte CalculatedChecksum
        {
            get;
            set;
        }

        /// <summary>
        /// The subclass sets this; the CE frame uses 17 when the first header byte is 0x80 and 15
        /// otherwise.
        /// </summary>
        public int Length
        {
            get;
            set;
        }

        public DateTime PacketReceived
        {
            get;
            set;
        }

        public Stream Payload
        {
            get;
            set;
        }

        public abstract bool CheckSize(Stream stream);

        /// <summary>
        /// Process the framing packet
        /// </summary>
        /// <param name="stream">Transceiver data</param>
        /// <param name="receivedHandler">Handler to handle a received packet</param>
        public abstract void Process(Stream stream, Action<ParsedTransceiverReceivedPacket> receivedHandler);
    }
}
