/*
 * Parses a transceiver acknowledgement frame into a response code and the message type being
 * acknowledged. The first constructor reads both from the payload, response first. The second
 * reads only the response byte and takes the acknowledged type from its caller.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CommandAcknowledgeReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public CommandAcknowledgeReceivedPacket(MeTransceiverFramingPacket framingPacket)
            : base(framingPacket)
        {
            Stream payload = framingPacket.Payload;
            Response = (AcknowledgementResponse)payload.ReadByte();

            AcknowledgedMessageType = (byte)payload.ReadByte();
        }

        /// <summary>
        /// Consumes one payload byte, where the other constructor consumes two.
        /// </summary>
        public CommandAcknowledgeReceivedPacket(MeTransceiverFramingPacket framingPacket, byte acknowledgedMessageType)
            : base(framingPacket)
        {
            Response = (AcknowledgementResponse)framingPacket.Payload.ReadByte();
            AcknowledgedMessageType = acknowledgedMessageType;
        }

        public byte AcknowledgedMessageType { get; private set; }

        public AcknowledgementResponse Response { get; private set; }
    }
}
