using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// A link whose far side is played in memory: it records every write, hands each IR request
    /// frame (type and payload) to Device and queues the frame Device answers (type followed by
    /// payload, or null for silence). An empty link times out as a silent device does.
    /// </summary>
    public class MemoryLink : ISuspendedCommunications
    {
        private readonly Queue<byte> incoming = new Queue<byte>();
        private readonly byte replyHeader;

        public MemoryLink(byte replyHeader, Func<byte, byte[], byte[]> device)
        {
            this.replyHeader = replyHeader;
            Device = device;
            Written = new List<byte[]>();
            Locker = new object();
        }

        public event EventHandler<EventArgs<byte[]>> DataReceived;

        public Func<byte, byte[], byte[]> Device { get; set; }

        public List<byte[]> Written { get; private set; }

        public object Locker { get; private set; }

        public IWakupSender WakeupSender { get; set; }

        public int WakeupDelay { get; set; }

        public bool Disposed { get; private set; }

        /// <summary>The last request's message type followed by its payload.</summary>
        public byte[] LastMessage
        {
            get { var frame = Written.Last(); return frame.Skip(3).Take(frame.Length - 4).ToArray(); }
        }

        public static byte[] Frame(byte header, byte[] message)
        {
            var frame = new List<byte> { header, (byte)message.Length, (byte)(message.Length >> 8) };
            frame.AddRange(message);
            frame.Add((byte)frame.Skip(1).Sum(item => item));
            return frame.ToArray();
        }

        public void Write(byte[] data)
        {
            Written.Add(data);
            var reply = data.Length > 3 && Device != null ? Device(data[3], data.Skip(4).Take(data.Length - 5).ToArray()) : null;
            if (reply != null)
            {
                Answer(Frame(replyHeader, reply));
            }
        }

        /// <summary>Queues raw bytes for the next reads.</summary>
        public void Answer(byte[] bytes)
        {
            foreach (var item in bytes)
            {
                incoming.Enqueue(item);
            }
        }

        /// <summary>Raises DataReceived as a transceiver link does when bytes arrive.</summary>
        public void Receive(byte[] bytes)
        {
            DataReceived(this, new EventArgs<byte[]>(bytes));
        }

        public int ReadByte()
        {
            if (incoming.Count == 0)
            {
                throw new TimeoutException();
            }

            return incoming.Dequeue();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int read = 0;
            while (read < count && (incoming.Count > 0 || read == 0))
            {
                buffer[offset + read++] = (byte)ReadByte();
            }

            return read;
        }

        public void Dispose()
        {
            Disposed = true;
        }
    }
}
