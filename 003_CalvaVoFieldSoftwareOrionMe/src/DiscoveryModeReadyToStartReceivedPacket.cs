/*
 * Parsed transceiver packet carrying one countdown byte, taken from the next payload byte; an
 * exhausted payload gives 255 through the -1 cast.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class DiscoveryModeReadyToStartReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public DiscoveryModeReadyToStartReceivedPacket(MeTransceiverFramingPacket framingPacket) : base(framingPacket)
        {
            this.MessageCountdown = (byte)framingPacket.Payload.ReadByte();
        }

        public byte MessageCountdown
        {
            get;
            private set;
        }
    }
}
