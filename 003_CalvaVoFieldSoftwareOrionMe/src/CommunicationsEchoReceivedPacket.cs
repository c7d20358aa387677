/*
 * Parses an echo reply frame from the payload in order: channel, endpoint RSSI and LQI bytes, then
 * a little-endian 16-bit flags value.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CommunicationsEchoReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public CommunicationsEchoReceivedPacket(MeTransceiverFramingPacket framingPacket)
            : base(framingPacket)
        {
            Stream payload = framingPacket.Payload;

            TransmissionChannel = (byte)payload.ReadByte();
            EndpointCC1101RSSI = (byte)payload.ReadByte();
            EndpointLQI = (byte)payload.ReadByte();
            // The flags take payload bytes 3 and 4, low byte first.
            GatewayFlags = payload.ReadLittleEndianUInt16();

        }

        public byte TransmissionChannel { get; private set; }

        public byte GatewayRSSI { get; private set; }

        public byte EndpointCC1101RSSI { get; private set; }

        public byte EndpointLQI { get; private set; }

        public UInt16 GatewayFlags { get; private set; }
    }
}
