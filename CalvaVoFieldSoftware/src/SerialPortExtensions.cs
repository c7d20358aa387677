using System.IO.Ports;

namespace CalvaVo.FieldSoftware
{
    public static class SerialPortExtensions
    {
        /// <summary>
        /// The names of the serial ports of this computer.
        /// </summary>
        public static string[] GetSerialPortNames()
        {
            return SerialPort.GetPortNames();
        }
    }
}
