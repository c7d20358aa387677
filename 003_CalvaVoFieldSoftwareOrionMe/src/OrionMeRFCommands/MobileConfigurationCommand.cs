/*
 * Reads and writes an endpoint's mobile configuration by serial number. Get sends command 0x28,
 * and Set sends 0x27 followed by the configuration bytes; both accept replies from that serial
 * with message type 41 (0x29). Each has a callback form that registers the reply filter before
 * sending and a blocking form that waits up to 16 seconds and returns null if no reply comes.
 */
using System;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionMe.OrionMeRFCommands
{
    public class MobileConfigurationCommand
    {
        private ITransceiverProtocol protocol;

        public MobileConfigurationCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public MobileConfigurationReceivedPacket Get(uint serialNumber)
        {
            MobileConfigurationReceivedPacket getPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            this.Get(serialNumber, delegate(MobileConfigurationReceivedPacket packet)
            {
                getPacket = packet;
                waitHandle.Set();
            });

            // 4000 * 4 is 16,000 ms; a timeout leaves getPacket null.
            waitHandle.WaitOne(4000 * 4, false);
            return getPacket;
        }

        public void Get(uint serialNumber, Action<MobileConfigurationReceivedPacket> callback)
        {
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x54); // T
            stream.WriteByte(0x00); // Tx to Endpoint
            // The length 13 counts the serial, two runs of 4 padding bytes and the command byte.
            stream.WriteByte(0x0D); // datalength

            stream.WriteLittleEndian(serialNumber);
            stream.AddPadding(0x00, 4);

            stream.WriteByte(0x28); // command (40)

            stream.AddPadding(0x00, 4);

            stream.WriteCheckSum();
            stream.WriteByte(0x0D);

            // The filter is registered before SendCommand, so a reply that arrives at once already
            // has a match.
            this.protocol.RegisterAutoRemoveCallback(delegate(ParsedTransceiverReceivedPacket packet)
            {
                // The as cast passes null if the matching packet is of another type.
                callback(packet as MobileConfigurationReceivedPacket);
            },
                delegate(ParsedTransceiverReceivedPacket packet)
                {
                    // Both get and set replies are recognised by type 41 and the source serial.
                    return packet.Source == serialNumber && packet.MessageType == 41;
                });

            this.protocol.SendCommand(stream.ToArray(), 254);
        }

        public MobileConfigurationReceivedPacket Set(uint serialNumber, MobileConfiguration configuration)
        {
            MobileConfigurationReceivedPacket setPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            this.Set(serialNumber, configuration, delegate(MobileConfigurationReceivedPacket packet)
            {
                setPacket = packet;
                waitHandle.Set();
            });

            // Returns null if no reply arrives within the 16 seconds.
            waitHandle.WaitOne(4000 * 4, false);
            return setPacket;
        }

        public void Set(uint serialNumber, MobileConfiguration configuration, Action<MobileConfigurationReceivedPacket> callback)
        {
            RollingChecksumStream stream = new RollingChecksumStream();
            stream.WriteByte(0x54); // T
            stream.WriteByte(0x00); // Tx to Endpoint
            stream.WriteByte(0x0D); // datalength

            stream.WriteLittleEndian(serialNumber);
            stream.AddPadding(0x00, 4);

            stream.WriteByte(0x27); // command (39)

            stream.AddPadding(0x00, 4);

            // The configuration follows the padding and comes before the checksum and the closing
            // 0x0D.
            configuration.WriteTo(stream);

            stream.WriteCheckSum();
            stream.WriteByte(0x0D);

            this.protocol.RegisterAutoRemoveCallback(delegate(ParsedTransceiverReceivedPacket packet)
            {
                callback(packet as MobileConfigurationReceivedPacket);
            },
                delegate(ParsedTransceiverReceivedPacket packet)
                {
                    return packet.Source == serialNumber && packet.MessageType == 41;
                });

            this.protocol.SendCommand(stream.ToArray(), 254);
        }

    }
}
