/*
 * Requests an endpoint's extended status over RF. The asynchronous Get builds a fixed command
 * frame carrying the serial number, registers a one-shot callback for the first reply from that
 * serial with one of four message types, and then sends the frame. The blocking Get waits up to 16
 * seconds for that callback and returns null if it never fires.
 */
using System;
using System.Linq;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands
{
    public class ExtendedStatusCommand
    {
        private ITransceiverProtocol protocol;

        public ExtendedStatusCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public void Get(UInt32 serialNumber, Action<ExtendedStatusReceivedPacket> callback)
        {
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x54);
            stream.WriteByte(0x00);
            stream.WriteByte(0x0d);
            stream.WriteLittleEndian(serialNumber);
            stream.AddPadding(0x00, 4);
            stream.WriteByte(0x23);
            stream.AddPadding(0x00, 4);
            stream.WriteCheckSum();
            stream.WriteByte(0x0d);

            protocol.RegisterAutoRemoveCallback(
                (packet) =>
                {
                    // The as-cast yields null if the matching packet is of another class, and the
                    // callback receives that null.
                    callback(packet as ExtendedStatusReceivedPacket);
                },
                (packet) =>
                {
                    return packet.Source == serialNumber &&
                        ((packet.MessageType == 8) || (packet.MessageType == 24) || (packet.MessageType == 56) || (packet.MessageType == 72));
                }
                );

            // Registration comes first so a quick reply is not missed; with TransceiverProtocol,
            // this call itself waits for a 0xfe acknowledgement and throws TimeoutException after
            // 16 seconds.
            protocol.SendCommand(stream.ToArray(), 0xfe);
        }

        public ExtendedStatusReceivedPacket Get(UInt32 serialNumber)
        {
            ExtendedStatusReceivedPacket statusPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            Get(serialNumber,
                (packet) =>
                {
                    statusPacket = packet;
                    waitHandle.Set();
                }
                );

            waitHandle.WaitOne(16000, false);

            return statusPacket;
        }

    }
}
