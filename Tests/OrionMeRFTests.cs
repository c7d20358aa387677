using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.OrionMe;
using Xunit;
using static CalvaVo.FieldSoftware.Tests.OrionMeEndpoint;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// An ME endpoint over the radio, reached through a transceiver played in memory: the
    /// transceiver acknowledges every command (type 0xFE) and passes on the endpoint's answer.
    /// </summary>
    public class OrionMeRFTests
    {
        private const uint Serial = 12345678;

        [Fact]
        public void SetsUpTransceiverChannels()
        {
            var link = Transceiver(frame => null);
            var channels = new ChannelCalculator().DetermineChannels();
            var protocol = new TransceiverProtocol(link);
            new OrionMeRFCommunications(protocol);
            new TransceiverCommunications(protocol).SetupSpecificChannels(3, 20, 40);
            Assert.Equal(Checked(B(0x43, 0x05).Concat(channels).ToArray()), link.Written[0]);
            Assert.Equal(B(0x43, 0x04, 3, 20, 40, 0x86, 0x0D), link.Written[1]);

            // One channel from each group of sixteen, by the day since 2000: today's, and the day
            // of the last 08:00 and 16:00 UTC, taken 8 and 16 hours earlier. 2000-04-10 is day 100.
            Func<int, byte[]> day100At = hour => new ChannelCalculator().DetermineChannels(new DateTime(2000, 4, 10, hour, 0, 0, DateTimeKind.Utc));
            Assert.Equal(new[] { B(5, 21, 37), B(5, 21, 36), B(5, 20, 36) }, new[] { day100At(17), day100At(10), day100At(3) });
        }

        [Fact]
        public void GetsAndSetsCalibration()
        {
            var link = Transceiver(frame => Packet(0x3C, Serial, frame[11] == 0x2F ? frame[16] : (byte)0x12));
            var rf = Open(link);
            Assert.Equal((byte)0x12, rf.GetCalibration(Serial));
            Assert.Equal((byte)0x34, rf.SetCalibration(Serial, 0x34));
            byte? heard = null;
            rf.GetCalibration(Serial, value => heard = value);
            Assert.Equal((byte)0x12, heard);
            // The set's length byte counts the calibration byte too.
            Assert.Equal(new[] { ToEndpoint(0x2E), ToEndpoint(Serial, 0x0E, 0x2F, 0x34), ToEndpoint(0x2E) }, link.Written.Skip(1));
        }

        [Fact]
        public void GetsExtendedStatusOfSingleAndDualEndpoints()
        {
            var elcd = B(0x25, 0x83, 0x1B, 0x02, 0x0B, 0x45, 0x23, 0x01, 0xFF, 0xA1);
            var rtr = new byte[10];
            // A dual endpoint answers for the odd serial number in the second half of a 0x18 packet
            // sent from the even one.
            var link = Transceiver(frame => frame[3] == 0x4E
                ? Packet(0x08, Serial, elcd.Concat(B(0x50, 0x60)).ToArray())
                : Packet(0x18, Serial, elcd.Concat(rtr).Concat(B(0x50, 0x60)).ToArray()));
            var rf = Open(link);
            var status = Assert.IsType<ELCDExtendedStatus>(rf.GetExtendedStatus(Serial));
            Assert.Equal("True 74565", $"{status.Leak} {status.ReverseFlowTotal}");
            Assert.IsType<RTRExtendedStatus>(rf.GetExtendedStatus(Serial + 1));
            Assert.Equal(new[] { ToEndpoint(0x23), ToEndpoint(Serial + 1, 0x0D, 0x23) }, link.Written.Skip(1));
        }

        [Fact]
        public void GetsAndSetsFixedConfiguration()
        {
            var link = Transceiver(frame => frame[11] == 0x22 ? Packet(0x07, Serial, 0, 0, 0, 0, 0x2C, 0x01, 0x0F, 0x03) : Packet(frame[11], Serial));
            var rf = Open(link);
            var configuration = rf.GetFixedConfiguration(Serial);
            Assert.Equal("300 15 3", $"{configuration.TimeSlot} {configuration.Interval} {configuration.PowerLevel}");
            configuration.PowerLevel = 5;
            // The set is answered under its own type, which no packet class reads: null.
            Assert.Null(rf.SetFixedConfiguration(Serial, configuration));
            // A copy of a Gen2 configuration keeps its emergency mask and offset, and its set command.
            var gen2 = new FixedConfiguration(new MemoryStream(B(0x2C, 0x01, 0x0F, 0x03, 0x34, 0x12, 0x05)), true);
            rf.SetFixedConfiguration(Serial, new FixedConfiguration(gen2));
            Assert.Equal(new[] { ToEndpoint(0x22), ToEndpoint(Serial, 0x11, 0x21, 0x2C, 0x01, 0x0F, 0x05), ToEndpoint(Serial, 0x11, 0x2A, 0x2C, 0x01, 0x0F, 0x03, 0x34, 0x12, 0x05) },
                link.Written.Skip(1));
        }

        [Fact]
        public void StartsFlowRateStudyAndGetsResults()
        {
            var link = Transceiver(frame => frame[11] == 0x33
                ? Packet(0x35, Serial, 0x01)
                : Packet(0x0F, Serial, 0x00, 0xBD, 0x24, 0x2D, 0x0A, 0, 0x01, 0, 0x09, 0, 0x2C, 0x01, 0, 0));
            var rf = Open(link);
            Assert.Equal(AcknowledgementResponse.Retry, rf.StartFlowRateStudy(Serial));
            var study = rf.GetFlowRateStudyResults(Serial);
            Assert.Equal("2024-01-01 10 1 9 300", $"{study.StartTime:yyyy-MM-dd} {study.Intervals} {study.MinimumRead} {study.MaximumRead} {study.TotalRead}");
            Assert.Equal(new[] { ToEndpoint(0x33), ToEndpoint(0x34) }, link.Written.Skip(1));
        }

        [Fact]
        public void GetsAndSetsMobileConfiguration()
        {
            // Both are answered with the configuration the endpoint then holds, after four bytes.
            var link = Transceiver(frame => Packet(0x29, Serial, new byte[4].Concat(frame[11] == 0x28 ? B(5, 0x2C, 0x01, 2, 15, 3) : frame.Skip(16).Take(6)).ToArray()));
            var rf = Open(link);
            var configuration = rf.GetMobileConfiguration(Serial);
            Assert.Equal("5 300 2 15 3", $"{configuration.Interval} {configuration.MobileScheduleStart} {configuration.MobileBackupTime} {configuration.MobileInterval} {configuration.MobilePowerLevel}");
            configuration.MobileScheduleStart = 600;
            Assert.Equal(600, rf.SetMobileConfiguration(Serial, configuration).MobileScheduleStart);
            Assert.Equal(new[] { ToEndpoint(0x28), ToEndpoint(0x27, 5, 0x58, 0x02, 2, 15, 3) }, link.Written.Skip(1));
        }

        [Fact]
        public void GetsVersion()
        {
            var link = Transceiver(frame => Packet(0x0D, Serial, 3, 7, 1));
            var version = Open(link).GetVersion(Serial);
            Assert.Equal("3 7 OrionCE", $"{version.Major} {version.Minor} {version.Type}");
            Assert.Equal(B(0x54, 0x00, 0x09, 0x4E, 0x61, 0xBC, 0x00, 0x00, 0x00, 0x00, 0x00, 0x31, 0xF9, 0x0D), link.Written[1]);
        }

        [Fact]
        public void HearsTransceiverOverSerialPort()
        {
            using (var terminal = new PseudoTerminal())
            {
                // The transceiver acknowledges the 7-byte channel setup, then the 14-byte version
                // command, and passes on the endpoint's answer.
                var heard = new List<byte>();
                Action<int> hear = count =>
                {
                    for (var wait = 0; wait < 100 && heard.Count < count; wait++)
                    {
                        heard.AddRange(terminal.Read(100));
                    }
                };
                var transceiver = Task.Run(() =>
                {
                    hear(7);
                    terminal.Write(Packet(0xFE, 0));
                    hear(21);
                    terminal.Write(Packet(0xFE, 0).Concat(Packet(0x0D, Serial, 3, 7, 1)).ToArray());
                });
                using (var rf = new OrionMeRFCommunications(new TransceiverProtocol(new ConfiguredRawIRSerialCommunications(terminal.PortName, 9600, Parity.None, 8, StopBits.One))))
                {
                    var version = rf.GetVersion(Serial);
                    Assert.Equal("3 7", $"{version.Major} {version.Minor}");
                }

                transceiver.Wait();
            }
        }

        [Fact]
        public void ParsesTransceiverStream()
        {
            var link = new MemoryLink(0, null);
            var packets = new List<ParsedTransceiverReceivedPacket>();
            new TransceiverProtocol(link).RegisterCallback(packets.Add);
            var version = Packet(0x0D, Serial, 3, 7, 1);
            var corrupt = Packet(0x3C, Serial, 0x12);
            corrupt[corrupt.Length - 2] ^= 0x01;
            var ce = B(0x80, 0x54, 0x3D).Concat(Enumerable.Range(1, 17).Select(item => (byte)item)).ToArray();

            // Noise, a packet split over two reads, one with a bad checksum, then a CE packet.
            link.Receive(B(0x00, 0x0D, 0x62).Concat(version.Take(6)).ToArray());
            link.Receive(version.Skip(6).Concat(corrupt).ToArray());
            link.Receive(ce);

            Assert.Equal(2, packets.Count);
            var parsed = Assert.IsType<FirmwareVersionReceivedPacket>(packets[0]);
            Assert.Equal("12345678 7 192 5", $"{parsed.Source} {parsed.Version.Minor} {parsed.RSSI} {parsed.ReceiveChannel}");
            Assert.Equal(ce, packets[1].RawPacket.RawData.ToArray());
        }

        [Fact]
        public void UnansweredCommandGivesNullAndUnacknowledgedOneThrows()
        {
            // Only another endpoint answers: after 16 s the blocking call gives null.
            var unanswered = Task.Run(() => Open(Transceiver(frame => Packet(0x0D, Serial + 2, 3, 7, 1))).GetVersion(Serial));
            // The transceiver acknowledges the channel setup only: after 16 s the command throws.
            var unacknowledged = Task.Run(() => Open(Transceiver(frame => null, false)).GetVersion(Serial));
            Assert.Null(unanswered.Result);
            Assert.IsType<TimeoutException>(Assert.Throws<AggregateException>(() => unacknowledged.Result).InnerException);
        }

        private static OrionMeRFCommunications Open(MemoryLink link)
        {
            return new OrionMeRFCommunications(new TransceiverProtocol(link));
        }

        /// <summary>Acknowledges the writes and passes on what the endpoint answers to a 'T' frame.</summary>
        private static MemoryLink Transceiver(Func<byte[], byte[]> endpoint, bool acknowledgeCommands = true)
        {
            var link = new MemoryLink(0, null);
            link.Device = (type, payload) =>
            {
                var frame = link.Written.Last();
                if (frame[0] == 0x43 || acknowledgeCommands)
                {
                    link.Receive(Packet(0xFE, 0));
                }

                var answer = frame[0] == 0x54 ? endpoint(frame) : null;
                if (answer != null)
                {
                    link.Receive(answer);
                }

                return null;
            };
            return link;
        }

        /// <summary>
        /// A received ME packet: header, length, destination, source, type, payload, RSSI 0xC0,
        /// checksum of all before it, channel 5.
        /// </summary>
        private static byte[] Packet(byte type, uint source, params byte[] payload)
        {
            var packet = new List<byte> { 0xEC, 0x62, 0xEC, 0x62, (byte)(9 + payload.Length), 0, 0, 0, 0 };
            packet.AddRange(BitConverter.GetBytes(source));
            packet.Add(type);
            packet.AddRange(payload);
            packet.Add(0xC0);
            packet.Add((byte)packet.Sum(item => item));
            packet.Add(0x05);
            return packet.ToArray();
        }

        private static byte[] ToEndpoint(byte command, params byte[] data)
        {
            return ToEndpoint(Serial, 0x0D, command, data);
        }

        /// <summary>'T', 0, the length byte, the serial number, four zeros, the command, four zeros, data.</summary>
        private static byte[] ToEndpoint(uint serial, byte length, byte command, params byte[] data)
        {
            return Checked(B(0x54, 0x00, length).Concat(BitConverter.GetBytes(serial)).Concat(B(0, 0, 0, 0, command, 0, 0, 0, 0)).Concat(data).ToArray());
        }

        /// <summary>Adds the checksum (low byte of the sum) and the CR.</summary>
        private static byte[] Checked(byte[] frame)
        {
            return frame.Concat(B((byte)frame.Sum(item => item), 0x0D)).ToArray();
        }
    }
}
