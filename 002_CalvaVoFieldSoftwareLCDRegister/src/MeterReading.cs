/*
 * Holds the meter's forward and reverse totals as two 16-digit little-endian BCD values, read and
 * written in that order.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class MeterReading
    {
        public MeterReading()
        { }

        public MeterReading(Stream stream)
        {
            this.Reading = stream.ReadLittleEndianBCDUInt64(16);
            this.ReverseReading = stream.ReadLittleEndianBCDUInt64(16);
        }

        /// <summary>
        /// Drops the last five digits, pads to 11 digits, skips the first two characters and keeps
        /// the next nine. For example, Reading 12345678901234 gives 123456789, then "00123456789",
        /// then 123456789. Any Reading below 10^16 leaves at most 11 digits here.
        /// </summary>
        public ulong DeviceReading
        {
            get
            {
                // Now truncate to 9 digits.
                return ulong.Parse((this.Reading / 100000ul).ToString("00000000000").Substring(2, 9));
            }
        }

        public ulong Reading
        { get; set; }

        public ulong ReverseReading
        { get; set; }

        public void AppendToLog(TextWriter builder)
        {
            builder.Write("MeterReading => Reading-");
            builder.Write(this.Reading.ToString());
            builder.Write(" ReverseReading-");
            builder.Write(this.ReverseReading.ToString());
            builder.WriteLine();
        }

        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndianBCD(this.Reading, 16);
            stream.WriteLittleEndianBCD(this.ReverseReading, 16);
        }
    }
}
