/*
 * Wraps a received transceiver frame whose payload carries a firmware version, building the
 * FirmwareVersion from that payload once during construction; the property cannot be reassigned
 * from outside.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class FirmwareVersionReceivedPacket : ParsedTransceiverReceivedPacket
    {
        #region construction

        public FirmwareVersionReceivedPacket(MeTransceiverFramingPacket framingPacket)
            : base(framingPacket)
        {
            Version = new FirmwareVersion(framingPacket.Payload);
        }

        #endregion

        #region properties

        public FirmwareVersion Version { get; private set; }

        #endregion
    }
}
