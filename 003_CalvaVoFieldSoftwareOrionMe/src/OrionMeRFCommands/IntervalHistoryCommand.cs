using System;

namespace CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands
{
    /// <summary>
    /// Transceiver has SN and serialized command
    /// </summary>
    public class IntervalHistoryCommand
    {
        private ITransceiverProtocol protocol;

        public IntervalHistoryCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        /// <summary>
        /// Gets interval history from a node
        /// </summary>
        /// <param name="serialNumber">Node serial number</param>
        /// <param name="referencePointer"></param>
        /// <param name="callback">Callback with the response from the node</param>
        /// <remarks>
        /// Takes about 2 seconds if no retransmit.  If there are retransmits
        /// timing is unpredicatable
        /// </remarks>
        public void Get(UInt32 serialNumber, byte referencePointer, Action<IntervalHistoryReceivedPacket> callback)
        {
            // Message header
            RollingChecksumStream stream = new RollingChecksumStream();
            // The frame holds header, serial, padding, command 0x24, padding, pointer, checksum
            // and a 0x0D terminator.
            stream.WriteByte(0x54);
            stream.WriteByte(0x00); // Signal Test Level
            stream.WriteByte(0x0D); // Hop Count
            stream.WriteLittleEndian(serialNumber);
            stream.AddPadding(0x00, 4);

            // Command specific data
            stream.WriteByte(0x24); // Interval history command
            stream.AddPadding(0x00, 4);
            stream.WriteByte(referencePointer);

            // The checksum must be written after every payload byte and before the terminator,
            // because it rolls over all earlier bytes.
            stream.WriteCheckSum();
            stream.WriteByte(0x0D);
            byte[] data = stream.ToArray();

            // The callback is registered before sending so a fast reply is not missed. It fires
            // once, for this serial only, on type 0x09 or 0x19.
            this.protocol.RegisterAutoRemoveCallback(
                (packet) => callback(packet as IntervalHistoryReceivedPacket),
                (packet) => packet.Source == serialNumber && (packet.MessageType == 0x09 || packet.MessageType == 0x19)
            );
            this.protocol.SendCommand(data, 0xFE);
        }

    }
}
