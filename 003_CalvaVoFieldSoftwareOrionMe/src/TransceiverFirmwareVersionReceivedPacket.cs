/*
 * Parses a transceiver firmware version reply: a major byte, a minor byte, then a 32-bit
 * little-endian memory figure, 6 payload bytes in all.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class TransceiverFirmwareVersionReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public TransceiverFirmwareVersionReceivedPacket(MeTransceiverFramingPacket rawPacket)
            : base(rawPacket)
        {
            // The payload is read in order, so the fields must be read in this sequence.
            var stream = rawPacket.Payload;
            MajorVersion = unchecked((byte)stream.ReadByte());
            MinorVersion = unchecked((byte)stream.ReadByte());
            AvaliableMemory = stream.ReadLittleEndianUInt32();
        }

        public byte MajorVersion { get; set; }
        public byte MinorVersion { get; set; }
        public uint AvaliableMemory { get; set; }
    }
}
