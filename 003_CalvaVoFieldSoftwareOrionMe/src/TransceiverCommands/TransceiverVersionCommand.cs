/*
 * Asks the transceiver itself for its firmware version. The asynchronous GetVersion registers a
 * one-shot callback for the first packet of message type 0xff and then sends a short fixed frame.
 * The blocking GetVersion waits up to 16 seconds for that callback and returns null if it never
 * fires.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.Linq;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionMe.TransceiverCommands
{
    public class TransceiverVersionCommand
    {
        private ITransceiverProtocol protocol;

        public TransceiverVersionCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public void GetVersion(Action<TransceiverFirmwareVersionReceivedPacket> callback)
        {
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x56);
            stream.WriteByte(0x01);
            stream.WriteCheckSum();
            stream.WriteByte(0x0d);

            protocol.RegisterAutoRemoveCallback(
                (packet) =>
                {
                    // A 0xff packet of another class reaches the callback as null.
                    callback(packet as TransceiverFirmwareVersionReceivedPacket);
                },
                (packet) =>
                {
                    // No source check is made, so any 0xff packet arriving after registration
                    // completes the request.
                    return packet.MessageType == 0xff;
                }
                );

            protocol.SendCommand(stream.ToArray(), 0xfe);
        }

        public TransceiverFirmwareVersionReceivedPacket GetVersion()
        {
            TransceiverFirmwareVersionReceivedPacket versionPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            GetVersion(
                (packet) =>
                {
                    versionPacket = packet;
                    waitHandle.Set();
                }
                );

            waitHandle.WaitOne(16000, false);

            return versionPacket;
        }

    }
}
