/*
 * Holds the alarm settings record: four 16-bit thresholds and timers followed by four single
 * bytes. The stream constructor and WriteTo walk the fields in the same order with the same
 * widths. AlarmConfigurationCommand uses both directions, so a record read from the encoder can be
 * edited and written back in the same layout.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class AlarmConfiguration
    {
        public AlarmConfiguration()
        {
        }

        /// <summary>
        /// Reads the fields strictly in wire order. If the stream ends early, ReadByte returns -1
        /// and the byte casts store 0xFF instead of failing.
        /// </summary>
        public AlarmConfiguration(Stream stream)
        {
            this.ReverseFlowThreshold = stream.ReadLittleEndianUInt16();
            this.LeakThreshold = stream.ReadLittleEndianUInt16();
            this.NoUsageThreshold = stream.ReadLittleEndianUInt16();
            this.NoUsageTime = stream.ReadLittleEndianUInt16();
            this.TemperatureControl = (byte)stream.ReadByte();
            this.LowTemperatureSetPoint = (byte)stream.ReadByte();
            this.HighTemperatureSetPoint = (byte)stream.ReadByte();
            this.Alarms = (byte)stream.ReadByte();
        }

        public ushort ReverseFlowThreshold { get; set; }

        public ushort LeakThreshold { get; set; }

        public ushort NoUsageThreshold { get; set; }

        public ushort NoUsageTime { get; set; }

        public Byte TemperatureControl { get; set; }

        public Byte LowTemperatureSetPoint { get; set; }

        public Byte HighTemperatureSetPoint { get; set; }

        public Byte Alarms { get; set; }

        /// <summary>
        /// Logs only the three thresholds. NoUsageTime, the temperature bytes and Alarms do not
        /// appear in the line.
        /// </summary>
        public void AppendToLog(TextWriter builder)
        {
            builder.Write("AlarmConfiguration => ");
            builder.Write("ReverseFlowThreshold-");
            builder.Write(ReverseFlowThreshold.ToString());

            builder.Write(" LeakThreshold-");
            builder.Write(LeakThreshold.ToString());

            builder.Write(" NoUsageThreshold-");
            builder.Write(NoUsageThreshold.ToString());

            builder.WriteLine();
        }

        /// <summary>
        /// The order must match the stream constructor exactly, or a read-modify-write cycle shifts
        /// every later field.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndian(ReverseFlowThreshold);
            stream.WriteLittleEndian(LeakThreshold);
            stream.WriteLittleEndian(NoUsageThreshold);
            stream.WriteLittleEndian(NoUsageTime);
            stream.WriteByte(TemperatureControl);
            stream.WriteByte(LowTemperatureSetPoint);
            stream.WriteByte(HighTemperatureSetPoint);
            stream.WriteByte(Alarms);
        }
    }
}
