/*
 * Holds the forward and reverse registers as two 64-bit values decoded with the BCD helper, read
 * and written in the same order with the same width.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class MeterReading
    {
        public MeterReading()
        {
        }

        public MeterReading(Stream stream)
        {
            this.Reading = stream.ReadLittleEndianBCDUInt64(16);
            this.ReverseReading = stream.ReadLittleEndianBCDUInt64(16);
        }

        /// <summary>
        /// Drops the last five digits, pads to eleven digits and keeps the nine after the first
        /// two. For example, Reading 1234567890123456 becomes 12345678901 and then 345678901. With
        /// more than eleven digits, the nine kept are no longer the lowest ones.
        /// </summary>
        public UInt64 DeviceReading
        {
            get
            {
                return UInt64.Parse((Reading / 100000).ToString("00000000000").Substring(2, 9));
            }
        }

        public UInt64 Reading { get; set; }

        public UInt64 ReverseReading { get; set; }

        public void AppendToLog(TextWriter builder)
        {
            builder.Write("MeterReading => ");
            builder.Write("Reading-");
            builder.Write(Reading.ToString());

            builder.Write(" ReverseReading-");
            builder.Write(ReverseReading.ToString());

            builder.WriteLine();
        }

        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndianBCD(Reading, 16);
            stream.WriteLittleEndianBCD(ReverseReading, 16);
        }
    }
}
