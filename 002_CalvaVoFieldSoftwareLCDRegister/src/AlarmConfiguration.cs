/*
 * Holds the alarm settings block of the register and converts it to and from bytes. The stream
 * constructor reads four little-endian 16-bit values and then four single bytes. WriteTo emits the
 * same fields in the same order, so a block that is read, edited and written back keeps its
 * layout. AppendToLog writes a one-line summary of three of the thresholds. The parameterless
 * constructor leaves every field at zero, for callers that fill it in before a Set.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class AlarmConfiguration
    {
        public AlarmConfiguration()
        { }

        /// <summary>
        /// Reads fields in wire order, not in the order they are declared. If the Stream ends
        /// early, ReadByte returns -1, and the byte cast stores that as 255.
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

        public ushort ReverseFlowThreshold
        { get; set; }

        public ushort LeakThreshold
        { get; set; }

        public ushort NoUsageThreshold
        { get; set; }

        public ushort NoUsageTime
        { get; set; }

        public byte TemperatureControl
        { get; set; }

        public byte LowTemperatureSetPoint
        { get; set; }

        public byte HighTemperatureSetPoint
        { get; set; }

        public byte Alarms
        { get; set; }

        public void AppendToLog(TextWriter builder)
        {
            builder.Write("AlarmConfiguration => ReverseFlowThreshold-");
            builder.Write(this.ReverseFlowThreshold.ToString());
            builder.Write(" LeakThreshold-");
            builder.Write(this.LeakThreshold.ToString());
            builder.Write(" NoUsageThreshold-");
            builder.Write(this.NoUsageThreshold.ToString());
            builder.WriteLine();
        }

        /// <summary>
        /// Must stay the exact mirror of the stream constructor, because nothing in the bytes marks
        /// where one field ends and the next begins.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndian(this.ReverseFlowThreshold);
            stream.WriteLittleEndian(this.LeakThreshold);
            stream.WriteLittleEndian(this.NoUsageThreshold);
            stream.WriteLittleEndian(this.NoUsageTime);
            stream.WriteByte(this.TemperatureControl);
            stream.WriteByte(this.LowTemperatureSetPoint);
            stream.WriteByte(this.HighTemperatureSetPoint);
            stream.WriteByte(this.Alarms);
        }
    }
}
