/*
 * Runs each ME IR command class through a MemoryLink whose device answers with the request's type
 * byte followed by a canned reply body. Each row pairs a call with the exact type and payload it
 * must write, the body it gets back, and a check on what it parses. Rows run in order, each on a
 * fresh link, and any failure is rethrown labelled with the request bytes in hex. Three standalone
 * checks follow: the time in a test-data record, a receive-test reply that arrives unasked, and
 * coordinates read and written under a decimal-comma culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.OrionMe.IRCommands;
using Xunit;
using static CalvaVo.FieldSoftware.Tests.OrionMeEndpoint;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// The ME IR commands that the facade does not offer, each answered by an endpoint that echoes
    /// the request type before the reply body.
    /// </summary>
    public class OrionMeIRCommandTests
    {
        [Fact]
        public void CommandsWriteTheirRequestAndParseTheReply()
        {
            // Forty-one distinct bytes (1 to 41), so a byte parsed or written in the wrong place
            // shows up in the round trip.
            var registers = Enumerable.Range(1, 41).Select(item => (byte)item).ToArray();
            // Six 32-bit little-endian counters holding 1 to 6, matching the six RFStats fields in
            // order.
            var stats = Enumerable.Range(1, 6).SelectMany(item => B((byte)item, 0, 0, 0)).ToArray();
            // Six bytes per coordinate, one nibble per character; the asserted values show 0xD
            // where the decimal point falls and 0xF where the minus sign does, giving 45.123456789
            // and -93.12345678.
            var gps = B(0x45, 0xD1, 0x23, 0x45, 0x67, 0x89, 0xF9, 0x3D, 0x12, 0x34, 0x56, 0x78);
            // A mask byte followed by four 32-bit little-endian thresholds, 1 to 4.
            var emergency = B(0x0F, 1, 0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0, 4, 0, 0, 0);
            // A day past 2000; first reading 0x1234 with Programming; the next 0x10 with DeviceError
            // and ReverseFlow; the rest zero.
            var history = B(0x80, 0x51, 0x01, 0x00, 0x34, 0x12, 0x00, 0x10, 0x10, 0x00, 0xA0).Concat(new byte[66]).ToArray();
            // Used by rows whose reply 0 must parse as SetResponse.Ok.
            Action<object> ok = result => Assert.Equal(SetResponse.Ok, result);
            // Builds a check from the expected value, so each row states its result inline.
            Func<object, Action<object>> equal = expected => result => Assert.Equal(expected, result);

            // Each row: the command call, the request it must write (type and payload), the reply
            // body after the echoed type, and the check on the parsed result.
            var rows = new (Func<IRawCommunications, object> call, byte[] request, byte[] reply, Action<object> check)[]
            {
                (c => new BatteryFuelGaugeCommand(c).Get(), B(0x51), B(0x10, 0x27, 0, 0), equal(10000u)),
                (c => new BatteryFuelGaugeCommand(c).Set(10000), B(0x52, 0x10, 0x27, 0, 0), B(0xFE), equal(SetResponse.ChecksumError)),
                (c => new BootLoaderFirmwareVersionCommand(c).Get(), B(0x70), B(2, 5, 1), r => Assert.Equal("2.5-1", r.ToString())),
                (c => new CommunicationsTestModeCommand(c).Start(new CommunicationTestModeData(CommunicationTestModeData.Destinations.Gateway, 0x01020304, 7, 20, 1, 0, 300)),
                    B(0xF0, 1, 4, 3, 2, 1, 7, 20, 1, 0, 0x2C, 0x01), B(0), ok),
                (c => new CommunicationTestDataCommand(c).Get(2), B(0xF2, 2, 0), new byte[116], r => Assert.IsType<CommunicationTestData>(r)),
                (c => new CoverTamperCommand(c).Get(), B(0x59), B(1), equal((byte)1)),
                (c => new CoverTamperCommand(c).Set(1), B(0x5A, 1), B(0xFF), equal(SetResponse.CommandFailed)),
                (c => new EmergencyConfigurationCommand(c).Get(), B(0x31), emergency, r =>
                {
                    // The mask comes first, then the four thresholds in reply order.
                    var m = (EmergencyConfigurationModel)r;
                    Assert.Equal("15 1 2 3 4", $"{m.EmergencyStatusMask} {m.OdometerThreshold} {m.LowerExessiveUsageThreshold} {m.UpperExessiveUsageThreshold} {m.UnauthorixedThreshold}");
                }),
                (c => new EmergencyConfigurationCommand(c).Set(new EmergencyConfigurationModel(new MemoryStream(emergency))), B(0x32).Concat(emergency).ToArray(), B(0), ok),
                (c => new EmergencyMaskCommand(c).Get(), B(0x33), B(0x0F), equal((byte)0x0F)),
                (c => new EmergencyMaskCommand(c).Set(0x0F), B(0x34, 0x0F), B(0), ok),
                (c => new EnterDiscoveryModeCommand(c).Go(), B(0x64), B(0), ok),
                (c => new FCCTestCommand(c).Set(new FCCTestData(FCCTestData.FCCTestType.DutyCycle, 5, 300)), B(0x86, 2), B(0), ok),
                // The address goes out in three bytes high first, then the length.
                (c => new FlashCommand(c).Get(0x123456, 3), B(0x75, 0x12, 0x34, 0x56, 0x03), B(0xAA, 0xBB, 0xCC), r => Assert.Equal(B(0xAA, 0xBB, 0xCC), (byte[])r)),
                (c => new FlowRateStudyResultsCommand(c).Get(), B(0x55), B(0x00, 0xBD, 0x24, 0x2D, 0x0A, 0, 0x01, 0, 0x09, 0, 0x2C, 0x01, 0, 0), r =>
                {
                    // The first four bytes are seconds since 2000 (0x2D24BD00 is 2024-01-01), then
                    // 16-bit values 10, 1, 9 and 300 (0x2C 0x01).
                    var f = (FlowRateResults)r;
                    Assert.Equal("2024-01-01 10 1 9 300", $"{f.StartTime:yyyy-MM-dd} {f.Intervals} {f.MinimumRead} {f.MaximumRead} {f.TotalRead}");
                }),
                (c => new ForceMeterReadCommand(c).Get(), B(0x60), B(0xE8, 0x03, 0, 0), equal(1000u)),
                (c => new ForceNetworkTransmitCommand(c).ForceNetworkTransmit(), B(0x62), B(0), ok),
                (c => new ForceTamperCommand(c).ForceTamper(), B(0x66), B(0), ok),
                (c => new GPSCoordinatesCommand(c).Get(), B(0x19), gps, r => Assert.Equal(new[] { 45.123456789, -93.12345678 }, new[] { ((LocationLongLat)r).Latitude, ((LocationLongLat)r).Longitude })),
                (c => new GPSCoordinatesCommand(c).Set(new LocationLongLat(new MemoryStream(gps))), B(0x1A).Concat(gps).Concat(new byte[12]).ToArray(), B(0), ok),
                // Coordinates shorter than twelve characters are padded with zeros.
                (c => new GPSCoordinatesCommand(c).Set(new LocationLongLat(new MemoryStream(gps)) { Latitude = 45.5, Longitude = -93 }),
                    B(0x1A, 0x45, 0xD5, 0, 0, 0, 0, 0xF9, 0x3D, 0, 0, 0, 0).Concat(new byte[12]).ToArray(), B(0), ok),
                (c => new HistoricalDataCommand(c).Get(Unit.Second, 3), B(0x71, 1, 3), history, r =>
                {
                    // The block starts with 0x00015180 seconds, which is 86,400 or one day after
                    // 2000-01-01.
                    var reads = ((IntervalHistoryBlock)r).Reads;
                    // The reply holds 24 entries after the block time, most of them zero here.
                    Assert.Equal(24, reads.Count);
                    Assert.Equal(new DateTime(2000, 1, 2), reads[0].ReadingDate);
                    // Only the first two entries carry non-zero readings; the third checks that
                    // the zero padding parses as zero.
                    Assert.Equal(new uint[] { 0x1234, 0x10, 0 }, new[] { reads[0].RawReading, reads[1].RawReading, reads[2].RawReading });
                    Assert.Equal(new[] { true, false, false }, new[] { reads[0].Programming, reads[1].Programming, reads[2].Programming });
                    Assert.Equal(new[] { false, true, false }, new[] { reads[0].ReverseFlow, reads[1].ReverseFlow, reads[2].ReverseFlow });
                }),
                // The block time goes out in eight bytes, where the reply carries four; each entry
                // goes out with its own flags.
                (c => new HistoricalDataCommand(c).Set(Unit.Second, new IntervalHistoryBlock(new MemoryStream(history), 3)),
                    B(0x72, 1, 3, 0x80, 0x51, 0x01, 0x00, 0, 0, 0, 0).Concat(history.Skip(4)).ToArray(), B(0), ok),
                (c => new LowPowerTestCommand(c).Set(30), B(0x84, 0, 30), B(0), ok),
                (c => new MobileTimeSleepCommand(c).Get(), B(0x5B), B(0x2C, 0x01, 0, 0), equal(300u)),
                (c => new NextScheduledTRansmitTimeCommand(c).Get(), B(0x57), B(0x00, 0xBD, 0x24, 0x2D), equal(0x2D24BD00u)),
                (c => new RAMCommand(c).GetByte(0x1234), B(0x73, 0, 0x34, 0x12), B(0xAB), equal((byte)0xAB)),
                (c => new RAMCommand(c).GetWord(0x1234), B(0x73, 1, 0x34, 0x12), B(0xCD, 0xAB), equal((ushort)0xABCD)),
                (c => new RAMCommand(c).SetByte(0xAB), B(0x74, 0, 0xAB), B(0), ok),
                (c => new RAMCommand(c).SetWord(0xABCD), B(0x74, 1, 0xCD, 0xAB), B(0), ok),
                (c => new ReceiveTestCommand(c).Set(new ReceiveTestData { RxTest = ReceiveTestData.RXTest.MobileMessageDataRate, Channel = 9, Timeout = 60, SerialNumber = 12345678 }),
                    B(0x82, 2, 9, 60, 0, 0x4E, 0x61, 0xBC, 0x00), B(0), ok),
                (c => new RFConfigRegistersCommand(c).Get(), B(0x21), registers, r => Assert.Equal(registers, Bytes(((RfConfigRegisters)r).writeToStream))),
                (c => new RFConfigRegistersCommand(c).Set(new RfConfigRegisters(new MemoryStream(registers))), B(0x22).Concat(registers).ToArray(), B(0), ok),
                (c => new RFPATableCommand(c).Get(), B(0x27), B(1, 2, 3, 4, 5, 6), r => Assert.Equal(B(1, 2, 3, 4, 5, 6), Bytes(((RFPATableData)r).writeToStream))),
                (c => new RFPATableCommand(c).Set(new RFPATableData(new MemoryStream(B(1, 2, 3, 4, 5, 6)))), B(0x28, 1, 2, 3, 4, 5, 6), B(0), ok),
                (c => new RFStatsCommand(c).Get(), B(0x1D), stats, r =>
                {
                    // Counters parse in the order they sit in the stream.
                    var n = (RFStats)r;
                    Assert.Equal("1 2 3 4 5 6", $"{n.TXCounter} {n.TXRetryCnt} {n.RXCounter} {n.SyncErrCnt} {n.CRCErrCnt} {n.FalseLkCnt}");
                }),
                (c => new RFStatsCommand(c).Set(new RFStats(new MemoryStream(stats))), B(0x1E).Concat(stats).ToArray(), B(0), ok),
                (c => new RFStatusRegistersCommand(c).Get(), B(0x25), registers.Take(14).ToArray(), r => Assert.Equal(registers.Take(14), Bytes(((RFStatusRegisters)r).writeToStream))),
                (c => new RFVolatileConfigRegistersCommand(c).Get(), B(0x23), registers, r => Assert.Equal(registers, Bytes(((RfConfigRegisters)r).writeToStream))),
                (c => new RFVolatileConfigRegistersCommand(c).Set(new RfConfigRegisters(new MemoryStream(registers))), B(0x24).Concat(registers).ToArray(), B(0), ok),
                (c => new RSSICommand(c).Get(), B(0x87), B(0xC8, 0x2A), r => Assert.Equal(B(0xC8, 0x2A), B(((RSSIandLinkData)r).RSSI, ((RSSIandLinkData)r).LinkQual))),
                (c => new StartFlowRateStudyCommand(c).Get(), B(0x54), B(0), ok),
                (c => new TemperatureCommand(c).Get(), B(0x53), B(25), equal((byte)25)),
                (c => new TemperatureCommand(c).Set(25), B(0x54, 25, 0), B(0), ok),
                (c => new TransmissionTestCommand(c).Set(new TransmitModeData { PreambleType = PreambleType.Long, TransmitMode = TransmitMode.Mode3 }), B(0x80, 1, 2), B(0), ok),
            };
            // Each row gets its own link, so written frames never carry over between rows.
            foreach (var row in rows)
            {
                try
                {
                    // The device puts the request type in front of the reply body, which is how
                    // the commands expect an answer to start.
                    var link = new MemoryLink(0x4B, (type, payload) => new[] { type }.Concat(row.reply).ToArray());
                    var result = row.call(link);
                    // Every command must send exactly one request; Single throws otherwise.
                    Assert.Equal(row.request, Messages(link).Single());
                    row.check(result);
                }
                catch (Exception e)
                {
                    // The inner exception keeps the original assertion, and the message names the
                    // failing row by its request bytes.
                    throw new Exception("Request " + BitConverter.ToString(row.request), e);
                }
            }

            // A communication test record keeps its own time.
            Assert.Equal(new DateTime(2024, 1, 1), new CommunicationTestDataBlock(new MemoryStream(B(0x00, 0xBD, 0x24, 0x2D, 9, 0x40, 0x50))).BlockDateTime);

            // The receive test's reply comes unasked, after the test has run.
            var endpoint = new MemoryLink(0x4B, null);
            // The reply is queued before any request, standing in for the endpoint reporting after
            // the test; its body is type 0x82, then RSSI 0xC8 and link quality 0x2A.
            endpoint.Answer(MemoryLink.Frame(0x4B, B(0x82, 0xC8, 0x2A)));
            // GetAsyncReply only reads what arrives; nothing is checked as written.
            var reply = new ReceiveTestCommand(endpoint).GetAsyncReply();
            Assert.Equal(B(0xC8, 0x2A), B(reply.RSSI, reply.LinkQual));

            // A culture with a decimal comma reads and writes the same coordinates.
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so any text conversion that depends on the
            // current culture would read or write different digits.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally block restores the culture so that other tests on the thread do not run
            // under de-DE.
            try
            {
                var location = new LocationLongLat(new MemoryStream(gps));
                Assert.Equal(45.123456789, location.Latitude);
                // Only the first twelve bytes are the coordinates; a set request carries twelve
                // zero bytes after them, as in the rows above.
                Assert.Equal(gps, location.GetByteArrayForDeviceSetting().Take(12));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Turns a writeToStream method into a byte array so round trips can be compared with the
        /// bytes that were parsed.
        /// </summary>
        private static byte[] Bytes(Action<Stream> write)
        {
            var stream = new MemoryStream();
            write(stream);
            return stream.ToArray();
        }
    }
}
