/*
 * Runs the CE communications class against a scripted in-memory endpoint and checks both the
 * parsed results and the exact request frames written. Endpoint queues one reply per request, in
 * order, so the facade calls in each test must come in the same order as the replies. Once the
 * queue runs dry the endpoint goes silent. Ce, Reply and Frame build request and reply bytes by
 * hand, and Crc supplies the checksum that Ce and Frame put in front of their bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.OrionMe;
using Xunit;
using static CalvaVo.FieldSoftware.Tests.OrionMeEndpoint;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// A CE endpoint on the IR link. Requests are 0x87, a CRC-16 high byte first, the type and the
    /// payload; replies are 0x78, two CRC bytes and the data.
    /// </summary>
    public class OrionCeIRTests
    {
        /// <summary>Reads 3, 2 and 1 from 1000: +5 with the tamper flag, then -2.</summary>
        private static readonly byte[] ProfileFrame = Frame(0x03, 0x00, 0xE8, 0x03, 0x00, 0x00, 0x05, 0x00, 0x80, 0xFE, 0xFF, 0x0F);

        /// <summary>
        /// Five replies serve five requests: one operating-mode read, then the status read and
        /// three more reads that only a gas-integral status triggers.
        /// </summary>
        [Fact]
        public void ReadsRegisters()
        {
            // Status 0xA2: a gas integral in ratio mode, with tamper and leak.
            var link = Endpoint(Reply(0x08), Reply(0xA2), Reply(3), Reply(4), Reply(0x40, 0x42, 0x0F, 0x00));
            // Every request this facade writes goes through the same link, so link.Written keeps
            // the full request order.
            var ce = new OrionCeIRCommunications(link);
            // Serial 12345678 is below 80,000,000, so the mode byte 0x08 is matched exactly rather
            // than masked.
            Assert.Equal(OperatingMode.WakeOnComsumption, ce.GetOperatingMode(EndpointType.ELCD, 12345678));
            var status = Assert.IsType<CeGasStatus>(ce.GetStatus());
            Assert.Equal("GasIntegral True True False 3 4 1000000", $"{status.EndpointType} {status.Tamper} {status.Leak} {status.ReverseFlow} {status.CounterNumerator} {status.CounterDenominator} {status.Rollover}");
            // The first request is spelled out with literal CRC bytes, so the checksum is pinned
            // by fixed values and not by the Crc helper below.
            Assert.Equal(B(0x87, 0xC2, 0x9D, 0x08, 0x19, 0x02, 0x00, 0x00, 0x01), link.Written[0]);
            // Reads take the form 0x08, register, 0x02, 0, 0, byte count; the rollover read asks
            // for four bytes and gets 1000000 little-endian (0x40 0x42 0x0F 0x00).
            Assert.Equal(new[] { Ce(0x08, 0x13, 0x02, 0, 0, 1), Ce(0x08, 0x7A, 0x02, 0, 0, 1), Ce(0x08, 0x7B, 0x02, 0, 0, 1), Ce(0x08, 0x7C, 0x02, 0, 0, 4) }, link.Written.Skip(1));
        }

        /// <summary>
        /// The same byte can mean different modes: 0x88 is Unknown for an ELCD at serial 1 but the
        /// wake mode for a gas integral, so only some of its bits count there.
        /// </summary>
        [Fact]
        public void OperatingModeDependsOnEndpointKind()
        {
            // Exact values for most endpoints; masked bits for gas integrals and serials from 80,000,000.
            var elcd = EndpointType.ELCD;
            var gas = EndpointType.GasIntegral;
            var cases = new (EndpointType type, uint serial, byte data, OperatingMode mode)[]
            {
                (elcd, 1, 0x08, OperatingMode.WakeOnComsumption), (elcd, 1, 0x00, OperatingMode.MobileMode), (elcd, 1, 0x0F, OperatingMode.SleepMode),
                (elcd, 1, 0x88, OperatingMode.Unknown), (gas, 1, 0x88, OperatingMode.WakeOnComsumption), (elcd, 80000000, 0x10, OperatingMode.MobileMode),
                (gas, 1, 0x09, OperatingMode.SleepMode), (gas, 1, 0x81, OperatingMode.Unknown),
            };
            foreach (var item in cases)
            {
                // Each case gets a fresh link holding its single reply, so no case consumes
                // another's answer.
                Assert.Equal(item.mode, new OrionCeIRCommunications(Endpoint(Reply(item.data))).GetOperatingMode(item.type, item.serial));
            }
        }

        /// <summary>
        /// Writes take the form 0x09, register, 0x02, 0, 0, then the value little-endian; an ELCD
        /// reading goes out in three bytes and a WMM reading in four.
        /// </summary>
        [Fact]
        public void WritesRegisters()
        {
            // Each row pairs a facade call with the exact message (type and payload) it must send;
            // the radio start and stop write 0x00 and 0x0F to register 0x19, the register the
            // operating mode is read from.
            var writes = new (Action<OrionCeIRCommunications> call, byte[] message)[]
            {
                (c => c.SetReading(0x123456, EndpointType.ELCD), B(0x09, 0x14, 0x02, 0, 0, 0x56, 0x34, 0x12)),
                (c => c.SetReading(0x12345678, EndpointType.WMM), B(0x09, 0x14, 0x02, 0, 0, 0x78, 0x56, 0x34, 0x12)),
                (c => c.SetReadingRatioNumerator(3), B(0x09, 0x7A, 0x02, 0, 0, 3)),
                (c => c.SetReadingRatioDenominator(4), B(0x09, 0x7B, 0x02, 0, 0, 4)),
                (c => c.SetReadingRollover(1000000), B(0x09, 0x7C, 0x02, 0, 0, 0x40, 0x42, 0x0F, 0x00)),
                (c => c.StartRadio(), B(0x09, 0x19, 0x02, 0, 0, 0x00)),
                (c => c.StopRadio(), B(0x09, 0x19, 0x02, 0, 0, 0x0F)),
                (c => c.StartHighPower(10), B(0x09, 0xD3, 0x02, 0, 0, 0x23)),
            };
            // Each write is answered with a bare 0x78, a reply with no CRC and no data, one per
            // row.
            var link = Endpoint(writes.Select(write => B(0x78)).ToArray());
            var ce = new OrionCeIRCommunications(link);
            foreach (var write in writes)
            {
                write.call(ce);
            }

            // Ce adds the 0x87 header and CRC, so the comparison covers whole frames in call
            // order.
            Assert.Equal(writes.Select(write => Ce(write.message)), link.Written);
        }

        /// <summary>
        /// Four identical replies answer four separate requests; each getter sends its own 0x01
        /// request.
        /// </summary>
        [Fact]
        public void ReadsReadingAndSerialNumber()
        {
            // Serial number in bytes 2-4 (and 9), reading in bytes 6-8 (and 9 for a WMM).
            var info = Reply(0, 0, 0x40, 0x42, 0x0F, 0, 0x4E, 0x61, 0xBC, 0x02);
            var link = Endpoint(info, info, info, info);
            var ce = new OrionCeIRCommunications(link);
            // The ELCD reading uses bytes 6 to 8: 0x4E 0x61 0xBC little-endian gives 0xBC614E,
            // which is 12345678.
            Assert.Equal(12345678u, ce.GetReading(EndpointType.ELCD));
            // The WMM reading adds byte 9 (0x02) as its high byte.
            Assert.Equal(0x02BC614Eu, ce.GetReading(EndpointType.WMM));
            // The ELCD serial number takes bytes 2 to 4 (0x0F4240) with byte 9 on top, giving
            // 0x020F4240.
            Assert.Equal(0x020F4240u, ce.GetSerialNumber(EndpointType.ELCD));
            // Below 10,000,000 a serial number belongs to the 70,000,000 series.
            Assert.Equal(71000000u, ce.GetSerialNumber(EndpointType.WMM));
            Assert.Equal(Enumerable.Repeat(Ce(0x01), 4), link.Written);
        }

        [Fact]
        public void PausesRadio()
        {
            // Only one reply is queued, so only the first pause is acknowledged.
            var link = Endpoint(B(0x78));
            var ce = new OrionCeIRCommunications(link);
            ce.PauseRadio();
            // The second request is still written; the missing answer surfaces as
            // TimeoutException.
            Assert.Throws<TimeoutException>(() => ce.PauseRadio());
            Assert.Equal(new[] { Ce(0x0B), Ce(0x0B) }, link.Written);
        }

        /// <summary>
        /// The settings reply holds 0xF1E0 in bytes 1 and 2; with the flag bits removed this leaves
        /// 0x01E0, which is 480, and byte 3 gives the three stored reads.
        /// </summary>
        [Fact]
        public void DownloadsProfile()
        {
            // Interval 480 under flag bits, 3 reads stored; profiling on; no firmware fault.
            var settings = Reply(0x00, 0xE0, 0xF1, 0x03, 0x00);
            // The six replies follow the call order: interval, reads count, profiling flag,
            // options, the six-byte 0x13 read, then an empty frame followed by the profile frame.
            var link = Endpoint(settings, settings, Reply(0x01), Reply(0x00, 0x00), Reply(0, 0, 0, 0, 0, 0), Frame().Concat(ProfileFrame).ToArray());
            // The start is taken before the download, so the timestamps can be bracketed between
            // it and the moment after.
            var start = DateTime.Now;
            var ce = new OrionCeIRCommunications(link);
            Assert.Equal(480, ce.GetProfileInterval());
            Assert.Equal(3, ce.GetProfileReadsCount());
            Assert.True(ce.GetProfilingAbility());
            // Reads come back oldest first: 1000, then plus 5 with tamper, then minus 2.
            var reads = ce.GetProfileReads(1, 480, 10000000).ToList();
            Assert.Equal(new uint[] { 1000, 1005, 1003 }, reads.Select(read => read.Read));
            Assert.Equal(new[] { false, true, false }, reads.Select(read => read.Tamper));
            // Read n of the frame is stamped n intervals before the download began.
            Assert.InRange(reads[2].TimeStamp, start.AddMinutes(-480), DateTime.Now.AddMinutes(-480));
            Assert.Equal(new[] { 480.0, 480.0 }, new[] { (reads[1].TimeStamp - reads[0].TimeStamp).TotalMinutes, (reads[2].TimeStamp - reads[1].TimeStamp).TotalMinutes });
            // The interval and the reads count each send their own 0x0C settings request, and the
            // download itself asks with 0x0C 3,0,3,0.
            Assert.Equal(
                new[] { Ce(0x0C, 1, 0, 1, 0), Ce(0x0C, 1, 0, 1, 0), Ce(0x08, 0x04, 0x10, 0, 0, 1), Ce(0x08, 0xFC, 0x02, 0, 0, 2), Ce(0x08, 0x13, 0x02, 0, 0, 6), Ce(0x0C, 3, 0, 3, 0) },
                link.Written);
        }

        [Fact]
        public void ProfileDownloadRetriesBadCrcFramesAndSkipsFaultyFirmware()
        {
            // The copy keeps the shared ProfileFrame intact for other tests.
            var corrupt = ProfileFrame.ToArray();
            // Byte 2 is the low CRC byte, so the frame fails its check while its body stays the
            // same.
            corrupt[2] ^= 0x01;
            // The first two replies answer the options and 0x13 reads, and the corrupt frame
            // forces a second identical profile request.
            var link = Endpoint(Reply(0x00, 0x00), Reply(0, 0, 0, 0, 0, 0), Frame().Concat(corrupt).ToArray(), Frame().Concat(ProfileFrame).ToArray());
            Assert.Equal(new uint[] { 1000, 1005, 1003 }, new OrionCeIRCommunications(link).GetProfileReads(1, 480, 10000000).Select(read => read.Read));
            // Skip(2) drops the options and 0x13 requests, leaving only the profile requests.
            Assert.Equal(new[] { Ce(0x0C, 3, 0, 3, 0), Ce(0x0C, 3, 0, 3, 0) }, link.Written.Skip(2));

            // Reads 3 and 2 come bad and read 1 good; the two bad reads come again in two frames.
            var reads3And2 = Frame(0x03, 0x00, 0xE8, 0x03, 0x00, 0x00, 0x05, 0x00, 0x80);
            // Only the frame holding reads 3 and 2 is corrupted; the frame for read 1 (0x03EB,
            // which is 1003) stays valid.
            reads3And2[2] ^= 0x01;
            link = Endpoint(Reply(0x00, 0x00), Reply(0, 0, 0, 0, 0, 0),
                Frame().Concat(reads3And2).Concat(Frame(0x01, 0x00, 0xEB, 0x03, 0x00, 0x00)).ToArray(),
                Frame().Concat(Frame(0x03, 0x00, 0xE8, 0x03, 0x00, 0x00)).Concat(Frame(0x02, 0x00, 0xED, 0x03, 0x00, 0x00)).ToArray());
            Assert.Equal(new uint[] { 1000, 1005, 1003 }, new OrionCeIRCommunications(link).GetProfileReads(1, 480, 10000000).Select(read => read.Read));
            // The retry changes its last pair from 3 to 2, asking again only for the two reads
            // that failed.
            Assert.Equal(new[] { Ce(0x0C, 3, 0, 3, 0), Ce(0x0C, 3, 0, 2, 0) }, link.Written.Skip(2));

            // Options 0x0600 mark the firmware whose profile download is broken: nothing is asked.
            link = Endpoint(Reply(0x00, 0x06), Reply(0, 0, 0, 0, 0, 0));
            // Options 0x00 0x06 read little-endian as 0x0600, so the download returns nothing
            // after the two setup reads.
            Assert.Empty(new OrionCeIRCommunications(link).GetProfileReads(1, 480, 10000000));
            Assert.Equal(2, link.Written.Count);
        }

        [Fact]
        public void WakesEndpointWithPreambleAndWakeByte()
        {
            var link = Endpoint(B(0x78));
            // Constructing the facade installs its wake-up sender on the link; the instance itself
            // is not needed.
            new OrionCeIRCommunications(link);
            var sender = Assert.IsType<OrionCeWakeUpSender>(link.WakeupSender);
            // The wake-up is one write of 240 zero bytes followed by 0x87, and the queued 0x78
            // reply makes it succeed.
            Assert.True(sender.Wakeup(link));
            Assert.Equal(new byte[240].Concat(B(0x87)), link.Written.Single());
            // The queue is now empty, so the second wake-up gets no answer and reports false.
            Assert.False(sender.Wakeup(link));
        }

        /// <summary>The n-th request is answered with the n-th reply; after the last, silence.</summary>
        private static MemoryLink Endpoint(params byte[][] replies)
        {
            // Replies are consumed in order, whatever type or payload the request carries.
            var next = new Queue<byte[]>(replies);
            var link = new MemoryLink(0x78, null);
            // The reply goes through link.Answer and the callback returns null; once the queue is
            // empty a request gets nothing back.
            link.Device = (type, payload) =>
            {
                if (next.Count > 0)
                {
                    link.Answer(next.Dequeue());
                }

                return null;
            };
            return link;
        }

        private static byte[] Ce(params byte[] message)
        {
            // The CRC covers only the message (type and payload), not the 0x87 header.
            var crc = Crc(message);
            return B(0x87, (byte)(crc >> 8), (byte)crc).Concat(message).ToArray();
        }

        /// <summary>A fixed-length reply; its CRC is not checked.</summary>
        private static byte[] Reply(params byte[] data)
        {
            // The two CRC bytes are left at zero because the facade does not check them on
            // fixed-length replies.
            return B(0x78, 0, 0).Concat(data).ToArray();
        }

        /// <summary>A variable-length reply: the CRC covers the length byte and the body.</summary>
        private static byte[] Frame(params byte[] body)
        {
            // The length byte counts the body only; Frame() yields 0x78, 0xFF, 0xFF, 0x00, since
            // Crc of the single byte 0x00 is 0xFFFF.
            var checkedPart = new[] { (byte)body.Length }.Concat(body).ToArray();
            var crc = Crc(checkedPart);
            return B(0x78, (byte)(crc >> 8), (byte)crc).Concat(checkedPart).ToArray();
        }

        /// <summary>CRC-16, polynomial 0x3D65, initial 0, final XOR 0xFFFF, not reflected.</summary>
        private static int Crc(byte[] data)
        {
            int crc = 0;
            foreach (var item in data)
            {
                // Each byte enters the top eight bits of the 16-bit register, and the most
                // significant bit is processed first.
                crc ^= item << 8;
                for (int bit = 0; bit < 8; bit++)
                {
                    // The mask keeps the int to 16 bits after each left shift; the polynomial is
                    // applied only when bit 15 was set before the shift.
                    crc = ((crc << 1) ^ ((crc & 0x8000) != 0 ? 0x3D65 : 0)) & 0xFFFF;
                }
            }

            // With empty input the loop leaves 0, so the result is 0xFFFF.
            return crc ^ 0xFFFF;
        }
    }
}
