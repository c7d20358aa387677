using System.Linq;

namespace CalvaVo.FieldSoftware.OrionMe.TransceiverCommands
{
    /// <summary>
    /// Sends the transceiver the radio channels to use.
    /// </summary>
    public class ChannelSetupCommand
    {
        private ITransceiverProtocol protocol;

        public ChannelSetupCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public void SetupChannels()
        {
            // create the channel
            byte[] channels = new ChannelCalculator().DetermineChannels();

            /*
             * 1 byte: Command to be sent
            1 byte: Length L of command which is sent 
            L bytes: Channels 
            2 byte: checksum of packet
            1 byte: <CR> = 0x0d character 
             */
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x43);
            // The length byte is the channel count plus 2, matching the fixed form below where
            // three channels give 0x04.
            stream.WriteByte((byte)(channels.Length + 2));
            stream.Write(channels,0,channels.Length);
            stream.WriteCheckSum();
            stream.WriteByte(0x0d);

            // Blocks until a 0xfe acknowledgement and throws TimeoutException if none arrives
            // within 16 seconds.
            protocol.SendCommand(stream.ToArray(), 0xfe);
        }

        public void SetupSpecificChannels(byte low, byte medium, byte high)
        {
            /*
             * 1 byte: Command to be sent
            1 byte: Length L of command which is sent 
            L bytes: Channels 
            2 byte: checksum of packet
            1 byte: <CR> = 0x0d character 
             */
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x43);
            // Three channels plus 2, the same rule SetupChannels uses.
            stream.WriteByte(0x04);
            stream.WriteByte(low);
            stream.WriteByte(medium);
            stream.WriteByte(high);
            stream.WriteCheckSum();
            stream.WriteByte(0x0d);

            protocol.SendCommand(stream.ToArray(), 0xfe);
        }
    }
}
