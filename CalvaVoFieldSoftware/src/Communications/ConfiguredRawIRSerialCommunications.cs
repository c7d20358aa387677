using System;
using System.IO.Ports;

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

        public ConfiguredRawIRSerialCommunications(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            port = new SerialPort(portName, baudRate, parity, dataBits, stopBits);
            // The wake-up preamble alone takes about a second to send at 9600 baud.
            port.ReadTimeout = 3000;
            port.Open();
        }

        public event EventHandler<EventArgs<byte[]>> DataReceived;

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

        public void Dispose()
        {
            port.Close();
        }
    }
}
