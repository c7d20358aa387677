/*
 * Asks an endpoint for its firmware version by serial number. The callback form builds a
 * checksummed frame with command 0x31, registers a callback filtered on the serial number and
 * message type 0x0D, and then sends. The blocking form waits up to 16 seconds on that callback and
 * returns null if nothing arrives.
 */
using System;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands
{
    public class FirmwareVersionCommand
    {
        private ITransceiverProtocol protocol;

        public FirmwareVersionCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public void GetVersion(uint serialNumber, Action<FirmwareVersionReceivedPacket> callback)
        {
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x54); // T
            stream.WriteByte(0x00); // Tx to Endpoint
            // The length 9 counts the 4-byte serial, 4 padding bytes and the command byte.
            stream.WriteByte(0x09); // datalength

            stream.WriteLittleEndian(serialNumber);
            stream.AddPadding(0x00, 4);

            stream.WriteByte(0x31); // command
            stream.WriteCheckSum();
            stream.WriteByte(0x0D);

            this.protocol.RegisterAutoRemoveCallback(delegate(ParsedTransceiverReceivedPacket packet)
            {
                // The as cast passes null to the callback if a matching packet is of another type.
                callback(packet as FirmwareVersionReceivedPacket);
            },
                delegate(ParsedTransceiverReceivedPacket packet)
                {
                    return packet.Source == serialNumber && packet.MessageType == 0x0D;
                });

            this.protocol.SendCommand(stream.ToArray(), 254);
        }

        public FirmwareVersionReceivedPacket GetVersion(uint serialNumber)
        {
            FirmwareVersionReceivedPacket versionPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            this.GetVersion(serialNumber, delegate(FirmwareVersionReceivedPacket packet)
            {
                versionPacket = packet;
                waitHandle.Set();
            });

            // 4000 * 4 is 16,000 ms. The WaitOne result is ignored, so a timeout shows only as a
            // null return.
            waitHandle.WaitOne(4000 * 4, false);

            return versionPacket;
        }
    }
}
