/*
 * Turns raw transceiver frames into typed packet objects and delivers them to a handler. A static
 * table maps each message type byte to a factory that returns one or more parsed packets. Types
 * with no entry fall back to a generic packet. Dual-format types return several packets from one
 * frame through CreateDual helpers. Signal looks up the factory by message type and calls the
 * handler once for each packet produced.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Communications;


namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ParsedTransceiverReceivedPacket
    {
        /// <summary>
        /// The table is filled once in the static constructor and shared by every Signal call.
        /// </summary>
        static LazyDictionary<byte, Func<MeTransceiverFramingPacket, IEnumerable<ParsedTransceiverReceivedPacket>>> packetCreators;
        static ParsedTransceiverReceivedPacket()
        {
            packetCreators = new LazyDictionary<byte, Func<MeTransceiverFramingPacket, IEnumerable<ParsedTransceiverReceivedPacket>>>();

            // This fallback makes an unregistered message type yield a single generic packet
            // carrying only the framing fields.
            packetCreators.OnMissing = (byte msgType) => { return rawPacket => WrapEnumerable(new ParsedTransceiverReceivedPacket(rawPacket)); };

            // The factories for single-format types wrap one packet in a one-element sequence, so
            // every entry returns a sequence.
            packetCreators.Add(0x04, rawPacket => WrapEnumerable(new CommandAcknowledgeReceivedPacket(rawPacket)));

            //version
            packetCreators.Add(0x0D, rawPacket => WrapEnumerable(new FirmwareVersionReceivedPacket(rawPacket)));

            packetCreators.Add(0x07, rawPacket => WrapEnumerable(new FixedConfigurationReceivedPacket(rawPacket)));

            //start discovery mode
            packetCreators.Add(0x06, rawPacket => WrapEnumerable(new DiscoveryModeReadyToStartReceivedPacket(rawPacket)));

            packetCreators.Add(0x08, rawPacket => WrapEnumerable(new ExtendedStatusReceivedPacket(rawPacket)));
            packetCreators.Add(0x09, rawPacket => WrapEnumerable(new IntervalHistoryReceivedPacket(rawPacket)));
            packetCreators.Add(0x0B, rawPacket => WrapEnumerable(new MobileMessageReceivedPacket(rawPacket)));
            packetCreators.Add(0x0F, rawPacket => WrapEnumerable(new FlowRateResultsReceivedPacket(rawPacket)));


            // dual format packets
            packetCreators.Add(0x18, rawPacket => ExtendedStatusReceivedPacket.CreateDual(rawPacket));
            // Some types reuse a class with a different creation path; for example, 0x09 and 0x39
            // build one packet, while 0x19 and 0x49 go through CreateDual.
            packetCreators.Add(0x19, rawPacket => IntervalHistoryReceivedPacket.CreateDual(rawPacket));
            packetCreators.Add(0x1B, rawPacket => MobileMessageReceivedPacket.CreateDual(rawPacket));
            packetCreators.Add(0x1F, rawPacket => FlowRateResultsReceivedPacket.CreateDual(rawPacket));

            packetCreators.Add(0x29, rawPacket => WrapEnumerable(new MobileConfigurationReceivedPacket(rawPacket)));

            // Type 0x35 is parsed as an acknowledgement, with 0x33 passed to the constructor.
            packetCreators.Add(0x35, rawPacket => WrapEnumerable(new CommandAcknowledgeReceivedPacket(rawPacket, 0x33)));
            packetCreators.Add(0x37, rawPacket => WrapEnumerable(new FixedConfigurationReceivedPacket(rawPacket)));

            packetCreators.Add(0x38, rawPacket => WrapEnumerable(new Gen2ExtendedStatusReceivedPacket(rawPacket)));
            packetCreators.Add(0x39, rawPacket => WrapEnumerable(new IntervalHistoryReceivedPacket(rawPacket)));

            packetCreators.Add(0x3C, rawPacket => WrapEnumerable(new CalibrationReceivedPacket(rawPacket)));

            packetCreators.Add(0x42, rawPacket => WrapEnumerable(new DiscoveryModeGatewaysHeardReceivedPacket(rawPacket)));

            packetCreators.Add(0x48, rawPacket => Gen2ExtendedStatusReceivedPacket.CreateDualGen2(rawPacket));
            packetCreators.Add(0x49, rawPacket => IntervalHistoryReceivedPacket.CreateDual(rawPacket));

            packetCreators.Add(0x57, rawPacket => WrapEnumerable(new MobileMessageReceivedPacket(rawPacket)));
            packetCreators.Add(0x67, rawPacket => MobileMessageReceivedPacket.CreateDual(rawPacket));

            packetCreators.Add(0xF2, rawPacket => WrapEnumerable(new CommunicationsEchoReceivedPacket(rawPacket)));

            packetCreators.Add(0xFF, rawPacket => WrapEnumerable(new TransceiverFirmwareVersionReceivedPacket(rawPacket)));
        }


        /// <summary>
        /// The constructor copies every framing field so that subclasses only need to parse the
        /// payload.
        /// </summary>
        public ParsedTransceiverReceivedPacket(MeTransceiverFramingPacket rawPacket)
        {
            Checksum = rawPacket.Checksum;
            Destination = rawPacket.Destination;
            Length = rawPacket.Length;
            MessageType = rawPacket.MessageType;
            RawPacket = rawPacket;
            ReceiveChannel = rawPacket.ReceiveChannel;
            RSSI = rawPacket.RSSI;
            Source = rawPacket.Source;
            PacketReceived = rawPacket.PacketReceived;
        }

        /// <summary>
        /// Constructor for computer endpoints.
        /// </summary>
        /// <param name="rawPacket"></param>
        public ParsedTransceiverReceivedPacket(CeTransceiverFramingPacket rawPacket)
        {
            // This constructor copies only Length and RawPacket; Source, Destination, MessageType
            // and the other fields keep their default values.
            Length = rawPacket.Length;
            RawPacket = rawPacket;
        }

        /// <summary>
        /// Gives the first packet of a pair an even Source and the second an odd one; for example,
        /// Source 1001 with isFirst true becomes 1000, and Source 1000 with isFirst false becomes
        /// 1001.
        /// </summary>
        protected ParsedTransceiverReceivedPacket AdujstSerialNumber(bool isFirst)
        {
            // serial number adjustments
            if (Source % 2 == 0)
            {
                if (!isFirst)
                {
                    Source += 1;
                }
            }
            else
            {
                if (isFirst)
                {
                    Source -= 1;
                }
            }
            // Returning this lets a caller adjust the packet and yield it in one expression.
            return this;
        }

        public static void Signal(MeTransceiverFramingPacket packet, Action<ParsedTransceiverReceivedPacket> receivedHandler)
        {
            // The factory runs before any handler call, so a parse exception stops every packet
            // produced from that frame.
            packetCreators[packet.MessageType].Invoke(packet).ForEach(receivedHandler);
        }

        /// <summary>
        /// Special handler for computer endpoint packets.
        /// </summary>
        /// <param name="packet"></param>
        public static void Signal(CeTransceiverFramingPacket packet, Action<ParsedTransceiverReceivedPacket> receivedHandler)
        {
            // Frames of this type bypass the table and always produce one generic packet.
            receivedHandler(new ParsedTransceiverReceivedPacket(packet));
        }




        /// <summary>
        /// The packet is built by the caller before this runs, so this method only turns it into a
        /// single-element sequence.
        /// </summary>
        public static IEnumerable<ParsedTransceiverReceivedPacket> WrapEnumerable(ParsedTransceiverReceivedPacket packet)
        {
            yield return packet;
        }


        public byte Checksum { get; set; }

        public uint Destination { get; set; }

        public int Length { get; set; }

        public byte MessageType { get; set; }

        /// <summary>
        /// The time that the packet was received
        /// </summary>
        public DateTime PacketReceived { get; set; }

        public TransceiverFramingPacket RawPacket { get; set; }

        public byte ReceiveChannel { get; set; }

        public byte RSSI { get; set; }

        public uint Source { get; set; }
    }
}
