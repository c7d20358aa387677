using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// An infrared head on a serial port. The port is opened by the constructor; before a write the
    /// device is woken when the link is new or has been idle longer than WakeupDelay.
    /// </summary>
    public class ConfiguredRawIRSerialCommunications : ISuspendedCommunications
    {
        private readonly SerialPort port;
        private readonly object locker = new object();
        private DateTime lastUsed = DateTime.MinValue;
        private bool wakingUp;
        private EventHandler<EventArgs<byte[]>> dataReceived;
        private Thread reader;

        public ConfiguredRawIRSerialCommunications(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
            // The wake-up preamble alone takes about a second to send at 9600 baud.
            port.ReadTimeout = 3000;
            port.Open();
        }

        /// <summary>
        /// While this has a handler, a background reader passes on each run of bytes that arrives;
        /// Mono's serial port raises no event of its own.
        /// </summary>
        public event EventHandler<EventArgs<byte[]>> DataReceived
        {
            add
            {
                dataReceived += value;
                if (reader == null || !reader.IsAlive)
                {
                    reader = new Thread(ReadWhileHandled) { IsBackground = true };
                    reader.Start();
                }
            }
            remove
            {
                dataReceived -= value;
            }
        }

        public IWakupSender WakeupSender { get; set; }

        public int WakeupDelay { get; set; }

        public object Locker
        {
            get { return locker; }
        }

        /// <summary>
        /// A device that does not answer the wake-up gives TimeoutException.
        /// </summary>
        public void Write(byte[] data)
        {
            if (WakeupSender != null && !wakingUp && (DateTime.UtcNow - lastUsed).TotalMilliseconds > WakeupDelay)
            {
                // The sender writes its own preamble through this link, which must not wake again.
                wakingUp = true;
                try
                {
                    if (!WakeupSender.Wakeup(this))
                    {
                        throw new TimeoutException();
                    }
                }
                finally
                {
                    wakingUp = false;
                }
            }

            port.Write(data, 0, data.Length);
            lastUsed = DateTime.UtcNow;
        }

        public int ReadByte()
        {
            int data = port.ReadByte();
            lastUsed = DateTime.UtcNow;
            return data;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int read = port.Read(buffer, offset, count);
            lastUsed = DateTime.UtcNow;
            return read;
        }

        /// <summary>
        /// Ends when the last handler is removed or the port is closed.
        /// </summary>
        private void ReadWhileHandled()
        {
            byte[] buffer = new byte[4096];
            while (dataReceived != null)
            {
                int count;
                try
                {
                    count = port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception) when (!port.IsOpen)
                {
                    return;
                }

                EventHandler<EventArgs<byte[]>> handler = dataReceived;
                if (handler != null)
                {
                    handler(this, new EventArgs<byte[]>(buffer.Take(count).ToArray()));
                }
            }
        }

        public void Dispose()
        {
            port.Close();
        }
    }
}
