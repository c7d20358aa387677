/*
 * Checks the IR frame layout through IRRequest on an in-memory link, and the serial link through
 * LCDEncoderCommunications on a pseudo-terminal. A frame is a header byte, a two-byte
 * little-endian length counting type and payload, the type, the payload, and a checksum. The
 * checksum is the low byte of the sum of every byte between header and checksum. In the wake-up
 * test, PlayRegister runs on its own thread as the far end and fills a shared list. The test reads
 * that list only after setting the stop event and joining the thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// The IR frame and the serial link. The serial tests open a pseudo-terminal, so they need the
    /// modem-line shim preloaded (see the README's test command).
    /// </summary>
    public class IRLinkTests
    {
        [Fact]
        public void SendsFrameAndReadsReply()
        {
            var link = new MemoryLink(0x4B, null);
            // A stray byte before the header, and checksums that overflow a byte both ways.
            link.Answer(new byte[] { 0x00, 0x4B, 0x03, 0x00, 0x06, 0xAA, 0xBB, 0x6E });
            var request = new IRRequest(link, 0xB4, 0x4B) { MessageType = 0x06 };
            request.GetRequestStream().Write(new byte[] { 0xFF, 0xFF }, 0, 2);
            var response = request.GetResponse();
            // 03 00 is the length of the type plus two payload bytes, and 07 is the low byte of
            // 03+00+06+FF+FF = 0x207.
            Assert.Equal(new byte[] { 0xB4, 0x03, 0x00, 0x06, 0xFF, 0xFF, 0x07 }, link.Written.Single());
            Assert.Equal(0x06, response.MessageType);
            // The reply's 6E matches 03+00+06+AA+BB = 0x16E. Asking for three bytes yields two, so
            // the response stream holds only the payload, and the leading 0x00 was skipped.
            Assert.Equal(new byte[] { 0xAA, 0xBB }, new BinaryReader(response.GetResponseStream()).ReadBytes(3));
        }

        [Fact]
        public void ReplyWithBadChecksumIsRejected()
        {
            var link = new MemoryLink(0x28, null);
            link.Answer(new byte[] { 0x28, 0x02, 0x00, 0x00, 0x06, 0x09 });
            // The sum 02+00+00+06 is 0x08, but the frame carries 0x09.
            Assert.Throws<ApplicationException>(() => new IRRequest(link, 0x82, 0x28) { MessageType = 0x11 }.GetResponse());
        }

        [Fact]
        public void SilentDeviceTimesOut()
        {
            using (var terminal = new PseudoTerminal())
            using (var encoder = new LCDEncoderCommunications(Open(terminal)))
            {
                var read = Task.Run(() => encoder.GetMeterReading());
                // Nothing answers on the terminal, so the read must end within 20 seconds with a
                // TimeoutException, which the task wraps in an AggregateException.
                Assert.True(((IAsyncResult)read).AsyncWaitHandle.WaitOne(20000), "the read did not time out");
                Assert.IsType<TimeoutException>(read.Exception.InnerException);
            }
        }

        [Fact]
        public void WakesBeforeFirstExchangeAndAfterIdleDelay()
        {
            var log = new List<string>();
            using (var terminal = new PseudoTerminal())
            using (var stop = new ManualResetEvent(false))
            {
                var device = new Thread(() => PlayRegister(terminal, log, stop));
                device.Start();
                try
                {
                    var link = Open(terminal);
                    using (var encoder = new LCDEncoderCommunications(link))
                    {
                        link.WakeupDelay = 200;
                        encoder.GetMeterReading();
                        encoder.GetMeterReading();
                        Thread.Sleep(400);
                        // The 400 ms pause is longer than the 200 wake-up delay set above, so this
                        // third read wakes the register again. The second read, straight after the
                        // first, does not.
                        encoder.GetMeterReading();
                    }
                }
                finally
                {
                    // Set in finally so PlayRegister's loop ends and Join returns even when a read
                    // throws.
                    stop.Set();
                    device.Join();
                }
            }

            Assert.Equal(new[] { "wake-up", "11", "11", "wake-up", "11" }, log);
        }

        private static ConfiguredRawIRSerialCommunications Open(PseudoTerminal terminal)
        {
            return new ConfiguredRawIRSerialCommunications(terminal.PortName, 9600, Parity.None, 8, StopBits.One);
        }

        /// <summary>
        /// Plays an LCD register: 1000 zeros then 0x72 is a wake-up, answered with status 0x06; a
        /// request frame is answered with its reply type and a zero block. Each is logged.
        /// </summary>
        private static void PlayRegister(PseudoTerminal terminal, List<string> log, WaitHandle stop)
        {
            var pending = new List<byte>();
            int zeros = 0;
            while (!stop.WaitOne(0))
            {
                pending.AddRange(terminal.Read(50));
                while (pending.Count > 0)
                {
                    if (pending[0] == 0x82)
                    {
                        // A frame's size is known only once its two length bytes are in; the whole
                        // frame is 4 + length bytes (header, length, checksum), for example 7 for
                        // length 3. Until all of it has arrived, the loop waits for more.
                        if (pending.Count < 3 || pending.Count < 4 + pending[1] + (pending[2] << 8))
                        {
                            break;
                        }

                        log.Add(pending[3].ToString("X2"));
                        var reply = new byte[17];
                        // The reply type is the request type minus 0x10, so 0x11 gives 0x01,
                        // followed by 16 zero bytes.
                        reply[0] = (byte)(pending[3] - 0x10);
                        terminal.Write(MemoryLink.Frame(0x28, reply));
                        pending.RemoveRange(0, 4 + pending[1] + (pending[2] << 8));
                        continue;
                    }

                    if (pending[0] == 0x72)
                    {
                        // Only exactly 1000 zeros before 0x72 count as a wake-up; any other count
                        // is logged as it is.
                        log.Add(zeros == 1000 ? "wake-up" : zeros + " zeros, 72");
                        terminal.Write(MemoryLink.Frame(0x28, new byte[] { 0x00, 0x06 }));
                    }

                    // Any non-zero byte, 0x72 included, restarts the count.
                    zeros = pending[0] == 0 ? zeros + 1 : 0;
                    pending.RemoveAt(0);
                }
            }
        }
    }
}
