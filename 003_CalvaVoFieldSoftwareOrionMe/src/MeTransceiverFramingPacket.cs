/*
 * Parses one incoming transceiver frame in stages driven by the caller. The constructor stores the
 * header bytes already read, ReadLength takes the single length byte, CheckSize reports whether
 * the rest has arrived, and Process reads the fields and signals a parsed packet. Every byte
 * consumed is also appended to a rolling-checksum buffer, so RawData ends up holding the whole
 * frame from header to receive channel.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class MeTransceiverFramingPacket : TransceiverFramingPacket
    {
        private RollingChecksumStream rawData;
        private bool requiresLengthReading;

        #region construction

        public MeTransceiverFramingPacket(IEnumerable<byte> headerBuffer)
        {
            if (headerBuffer == null)
            {
                throw new ArgumentNullException("headerBuffer");
            }
            requiresLengthReading = true;
            rawData = new RollingChecksumStream();
            foreach (byte headerByte in headerBuffer)
            {
                RawData.WriteByte(headerByte);
            }
        }

        #endregion

        #region properties

        public byte Checksum { get; set; }

        public uint Destination { get; set; }

        public byte MessageType { get; set; }

        public byte ReceiveChannel { get; set; }

        public byte RSSI { get; set; }

        public uint Source { get; set; }

        public override MemoryStream RawData
        {
            get { return rawData; }
        }

        #endregion

        public void LoadFrom(Stream stream)
        {
            Destination = stream.ReadLittleEndianUInt32();
            rawData.WriteLittleEndian(Destination);
            Source = stream.ReadLittleEndianUInt32();
            rawData.WriteLittleEndian(Source);
            MessageType = (byte)stream.ReadByte();
            rawData.WriteByte(MessageType);

            // Length counts destination, source and type (9 bytes) plus payload, so Length 12
            // leaves a 3-byte payload; Process only calls this when Length is at least 9.
            byte[] payload = new byte[Length - 9];
            stream.Read(payload, 0, payload.Length);
            Payload = new MemoryStream(payload, false);
            rawData.Write(payload, 0, payload.Length);

            RSSI = (byte)stream.ReadByte();
            rawData.WriteByte(RSSI);

            // the checksum covers everything before the checksum byte
            CalculatedChecksum = rawData.CheckSum;
            Checksum = (byte)stream.ReadByte();
            rawData.WriteByte(Checksum);

            ReceiveChannel = (byte)stream.ReadByte();
            rawData.WriteByte(ReceiveChannel);
        }

        public override bool CheckSize(Stream stream)
        {
            // Needs Length bytes plus the RSSI, checksum and channel bytes; at position 0 with
            // Length 12 the stream must hold 15 bytes. The result is false until ReadLength has
            // succeeded.
            return !requiresLengthReading && stream.Position + Length + 3L <= stream.Length;
        }

        public override void Process(Stream stream, Action<ParsedTransceiverReceivedPacket> receivedHandler)
        {
            if (Length >= 9)
            {
                PacketReceived = DateTime.UtcNow;
                LoadFrom(stream);
                // On a mismatch the frame is still consumed from the stream, but no handler is
                // called.
                if (CalculatedChecksum == Checksum)
                {
                    ParsedTransceiverReceivedPacket.Signal(this, receivedHandler);
                }
            }
        }

        public override bool ReadLength(Stream stream)
        {
            if (requiresLengthReading && stream.NotAtEnd())
            {
                Length = stream.ReadByte();
                // Added to RawData so the running checksum includes the length byte.
                RawData.WriteByte((byte)Length);
                requiresLengthReading = false;
            }
            return !requiresLengthReading;
        }
    }
}
