/*
 * Frames the two bootload commands for sending through the transceiver protocol instead of over
 * IR. Each frame is 0xB4, a length byte, the command code, the body, a checksum from
 * RollingChecksumStream and a closing 0x0D. SendCommand receives the command code as its second
 * argument.
 */
namespace CalvaVo.FieldSoftware.OrionMe.TransceiverCommands
{
    public class BootloadTransceiverCommand
    {
        private ITransceiverProtocol protocol;

        public BootloadTransceiverCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public void Enter(ushort fileSize, uint password, ushort version, uint fileChecksum)
        {
            // Message header
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0xB4);
            stream.WriteByte(0x0E); // 14 bytes
            stream.WriteByte(0x90);

            // These are the same four values, in the same order and little-endian widths, as in
            // the IR BootloadEndpointCommand.Enter.
            stream.WriteLittleEndian(fileSize);
            stream.WriteLittleEndian(password);
            stream.WriteLittleEndian(version);
            stream.WriteLittleEndian(fileChecksum);

            stream.WriteCheckSum();
            stream.WriteByte(0x0D);

            this.protocol.SendCommand(stream.ToArray(), 0x90);
        }

        public void ProgramBlock(byte[] data)
        {
            // Message header
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0xB4);
            stream.WriteByte(0xC2);
            stream.WriteByte(0x93);

            stream.Write(data, 0, data.Length);

            stream.WriteCheckSum();
            stream.WriteByte(0x0D);

            this.protocol.SendCommand(stream.ToArray(), 0x93);
        }
    }
}
