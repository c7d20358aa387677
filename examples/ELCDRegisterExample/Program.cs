using System;
using System.IO.Ports;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDRegister;

namespace CalvaVo.FieldSoftware.ELCDRegisterExample
{
    /// <summary>
    /// Reads an ELCD register's manufacturing information and reading through an IR head on the
    /// serial port given as the first argument.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            using (var register = new ELCDRegisterCommunications(new ConfiguredRawIRSerialCommunications(args[0], 9600, Parity.None, 8, StopBits.One)))
            {
                register.GetManufacturingInformation().AppendToLog(Console.Out);
                register.GetMeterReading().AppendToLog(Console.Out);
            }
        }
    }
}
