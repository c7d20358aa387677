/*
 * Reads and writes an endpoint's fixed configuration by serial number. Get sends command 0x22 and
 * accepts a reply of message type 0x07. Set sends 0x2A for a Gen2 configuration or 0x21 otherwise,
 * followed by the configuration bytes, and accepts a reply whose type equals that command. Each
 * has a callback form that registers its filter before sending and a blocking form that waits up
 * to 16 seconds and returns null on timeout.
 */
using System;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands
{
    public class FixedConfigurationCommand
    {
        private ITransceiverProtocol protocol;

        public FixedConfigurationCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public FixedConfigurationReceivedPacket Get(uint serialNumber)
        {
            FixedConfigurationReceivedPacket fixedConfigurationPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            this.Get(serialNumber, delegate(FixedConfigurationReceivedPacket packet)
            {
                fixedConfigurationPacket = packet;
                waitHandle.Set();
            });

            // A timeout leaves the captured variable null, and null is returned.
            waitHandle.WaitOne(4000 * 4, false);

            return fixedConfigurationPacket;
        }

        public void Get(uint serialNumber, Action<FixedConfigurationReceivedPacket> callback)
        {
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x54); // T
            stream.WriteByte(0x00); // Tx to Endpoint
            // The length 13 counts the 4-byte serial, 4 padding bytes, the command byte and the 4
            // padding bytes after it.
            stream.WriteByte(0x0D); // datalength

            stream.WriteLittleEndian(serialNumber);
            stream.AddPadding(0x00, 4);

            stream.WriteByte(0x22); // command (34)

            stream.AddPadding(0x00, 4);

            stream.WriteCheckSum();
            stream.WriteByte(0x0D);

            this.protocol.RegisterAutoRemoveCallback(delegate(ParsedTransceiverReceivedPacket packet)
            {
                // A matching packet of another type reaches the callback as null through the as
                // cast.
                callback(packet as FixedConfigurationReceivedPacket);
            },
                delegate(ParsedTransceiverReceivedPacket packet)
                {
                    // A get is answered with message type 0x07, not with its command byte.
                    return packet.Source == serialNumber && packet.MessageType == 0x07;
                });

            this.protocol.SendCommand(stream.ToArray(), 254);
        }

        public FixedConfigurationReceivedPacket Set(uint serialNumber, FixedConfiguration configuration)
        {
            FixedConfigurationReceivedPacket fixedConfigurationPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            this.Set(serialNumber, configuration, delegate(FixedConfigurationReceivedPacket packet)
            {
                fixedConfigurationPacket = packet;
                waitHandle.Set();
            });

            waitHandle.WaitOne(4000 * 4, false);

            return fixedConfigurationPacket;
        }

        public void Set(uint serialNumber, FixedConfiguration configuration, Action<FixedConfigurationReceivedPacket> callback)
        {
            // The same byte is used again below to match the reply.
            byte setCommand = (byte)(configuration.IsGen2 ? 0x2A : 0x21);

            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x54); // T
            stream.WriteByte(0x00); // Tx to Endpoint
            // The length 17 is the 13 bytes counted by Get plus 4 more, left for what
            // configuration.WriteTo adds.
            stream.WriteByte(0x11); // datalength

            stream.WriteLittleEndian(serialNumber);
            stream.AddPadding(0x00, 4);

            stream.WriteByte(setCommand); // command (42 for Gen2, otherwise 33)

            stream.AddPadding(0x00, 4);

            // The configuration is written before WriteCheckSum, between the padding and the
            // checksum.
            configuration.WriteTo(stream);

            stream.WriteCheckSum();
            stream.WriteByte(0x0D);

            this.protocol.RegisterAutoRemoveCallback(delegate(ParsedTransceiverReceivedPacket packet)
            {
                callback(packet as FixedConfigurationReceivedPacket);
            },
                delegate(ParsedTransceiverReceivedPacket packet)
                {
                    return packet.Source == serialNumber && packet.MessageType == setCommand;
                });

            this.protocol.SendCommand(stream.ToArray(), 254);
        }
    }
}
