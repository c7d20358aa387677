/*
 * Sends flow-rate study commands to an endpoint over the transceiver protocol and pairs each with
 * its reply. Each action has a callback form, which builds the frame, registers an auto-remove
 * callback matched on source serial number and reply type, then sends. Each also has a blocking
 * form that waits up to 16 seconds for that callback and returns the packet, or null on timeout.
 */
using System;
using System.Threading;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands
{
    public class FlowRateStudyCommand
    {
        private ITransceiverProtocol protocol;

        public FlowRateStudyCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public FlowRateResultsReceivedPacket GetResults(uint serialNumber)
        {
            FlowRateResultsReceivedPacket getPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            GetResults(serialNumber, (packet) =>
            {
                getPacket = packet;
                waitHandle.Set();
            });

            // WaitOne takes milliseconds, so this waits 16 seconds; if nothing arrives, getPacket
            // stays null and null is returned.
            waitHandle.WaitOne(16000, false);
            return getPacket;
        }

        public void GetResults(uint serialNumber, Action<FlowRateResultsReceivedPacket> callback)
        {
            // Frame layout: three leading bytes, the serial number little-endian, four zero bytes,
            // the command byte, four more zero bytes, the checksum, then a closing byte. Only the
            // command byte differs from the frame built in Start.
            RollingChecksumStream framingStream = new RollingChecksumStream();
            framingStream.WriteByte(0x54);
            framingStream.WriteByte(0x00);
            framingStream.WriteByte(0x0D);
            framingStream.WriteLittleEndian(serialNumber);
            framingStream.AddPadding(0x00, 4);
            framingStream.WriteByte(0x34);
            framingStream.AddPadding(0x00, 4);
            framingStream.WriteCheckSum();
            framingStream.WriteByte(0x0D);
            
            // The callback is registered before SendCommand, so it is already in place when the
            // reply comes back. The as cast gives null if the matched packet is of another type.
            protocol.RegisterAutoRemoveCallback((packet) =>
            {
                callback.Invoke(packet as FlowRateResultsReceivedPacket);
            },
            packet => packet.Source == serialNumber && packet.MessageType == 0x0F);
            protocol.SendCommand(framingStream.ToArray(), 0xFE);
        }

        public CommandAcknowledgeReceivedPacket Start(uint serialNumber)
        {
            CommandAcknowledgeReceivedPacket acknowledgePacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            Start(serialNumber, (packet) =>
            {
                acknowledgePacket = packet;
                waitHandle.Set();
            });

            waitHandle.WaitOne(16000, false);
            return acknowledgePacket;
        }

        public void Start(uint serialNumber, Action<CommandAcknowledgeReceivedPacket> callback)
        {
            RollingChecksumStream framingStream = new RollingChecksumStream();
            framingStream.WriteByte(0x54);
            framingStream.WriteByte(0x00);
            framingStream.WriteByte(0x0D);
            framingStream.WriteLittleEndian(serialNumber);
            framingStream.AddPadding(0x00, 4);
            framingStream.WriteByte(0x33); //FlowRateStart
            framingStream.AddPadding(0x00, 4);
            framingStream.WriteCheckSum();
            framingStream.WriteByte(0x0D);

            protocol.RegisterAutoRemoveCallback((packet) =>
            {
                callback.Invoke(packet as CommandAcknowledgeReceivedPacket);
            },
            packet => packet.Source == serialNumber && packet.MessageType == 0x35);
            protocol.SendCommand(framingStream.ToArray(), 0xFE);
        }
    }
}
