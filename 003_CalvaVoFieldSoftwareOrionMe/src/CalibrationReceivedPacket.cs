/*
 * Parsed transceiver packet whose Calibration is the next payload byte; if the payload is
 * exhausted, ReadByte's -1 casts to 255.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CalibrationReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public CalibrationReceivedPacket(MeTransceiverFramingPacket rawPacket) : base(rawPacket)
        {
            this.Calibration = (byte)rawPacket.Payload.ReadByte();
        }

        public byte Calibration
        {
            get;
            private set;
        }
    }
}
