/*
 * Creates a Unix pseudo-terminal pair through libc and puts the slave end into raw mode, so bytes
 * pass through unchanged instead of being line-edited or echoed. The slave's device path is
 * exposed as PortName for the code under test to open, while the test exchanges bytes through the
 * master descriptor. Read waits with poll before reading from the master, and Write sends bytes
 * that appear as input on the slave. Dispose closes both descriptors.
 */
using System;
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// A pseudo-terminal in raw mode: a serial port opens its slave end by PortName while the test
    /// plays the device on the master end.
    /// </summary>
    public sealed class PseudoTerminal : IDisposable
    {
        /// <summary>
        /// Event mask telling poll to report when the master has data ready to read.
        /// </summary>
        private const short PollIn = 1;
        private readonly int master;
        private readonly int slave;

        public PseudoTerminal()
        {
            // A result of 0 means success; the null pointers leave the name, terminal settings and
            // window size at their defaults.
            if (openpty(out master, out slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                throw new InvalidOperationException("openpty failed: " + Marshal.GetLastWin32Error());
            }

            // Room for struct termios (60 bytes with glibc).
            var settings = new byte[256];
            // The buffer is handled as opaque bytes, and its extra size lets libc fill and edit
            // the structure without a matching C# layout.
            tcgetattr(slave, settings);
            cfmakeraw(settings);
            // The value 0 applies the raw settings immediately.
            tcsetattr(slave, 0, settings);
            // ptsname on the master returns the slave's device path.
            PortName = Marshal.PtrToStringAnsi(ptsname(master));
        }

        public string PortName { get; private set; }

        /// <summary>The bytes that arrive within the timeout (ms), or none.</summary>
        public byte[] Read(int timeout)
        {
            var request = new PollRequest { Descriptor = master, Events = PollIn };
            var buffer = new byte[4096];
            // poll returns 0 on timeout and -1 on error, so read runs only when data is waiting;
            // one read call may return only part of a longer reply.
            var count = poll(ref request, 1, timeout) > 0 ? (int)read(master, buffer, (IntPtr)buffer.Length) : 0;
            // A failed read returns -1, which is clamped to an empty array; if 3 bytes arrive, the
            // 4096-byte buffer is cut to length 3.
            Array.Resize(ref buffer, Math.Max(count, 0));
            return buffer;
        }

        public void Write(byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
        }

        public void Dispose()
        {
            close(slave);
            close(master);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int openpty(out int master, out int slave, IntPtr name, IntPtr termios, IntPtr window);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int descriptor);

        [DllImport("libc")]
        private static extern int tcgetattr(int descriptor, [Out] byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw([In, Out] byte[] termios);

        [DllImport("libc")]
        private static extern int tcsetattr(int descriptor, int when, byte[] termios);

        [DllImport("libc")]
        private static extern int poll(ref PollRequest request, uint count, int timeout);

        [DllImport("libc")]
        private static extern IntPtr read(int descriptor, [Out] byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern IntPtr write(int descriptor, byte[] buffer, IntPtr count);

        [DllImport("libc")]
        private static extern int close(int descriptor);

        /// <summary>
        /// Matches the C pollfd layout: descriptor, requested events, returned events.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PollRequest
        {
            public int Descriptor;
            public short Events;
            public short Returned;
        }
    }
}
