/*
 * Holds the output settings block and converts it to and from bytes. The layout is an 8-digit BCD
 * quantity, then three 16-bit values, one 32-bit value and three more 16-bit values, all
 * little-endian. The stream constructor and WriteTo use the same order, which also matches the
 * property declarations. AppendToLog writes four of the eight fields on one line.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class OutputDefinition
    {
        public OutputDefinition()
        { }

        /// <summary>
        /// Reads strictly in wire order with the readers called back to back, so the stream must be
        /// positioned at the start of the block.
        /// </summary>
        public OutputDefinition(Stream data)
        {
            this.ScaledOutputQuantity = data.ReadLittleEndianBCDUInt32(8);
            this.ScaledOutputPulse = data.ReadLittleEndianUInt16();
            this.ScaledOutputPulseTime = data.ReadLittleEndianUInt16();
            this.SetPoint = data.ReadLittleEndianUInt16();
            this.FlowRate = data.ReadLittleEndianUInt32();
            this.Dampening = data.ReadLittleEndianUInt16();
            this.Hysteresis = data.ReadLittleEndianUInt16();
            this.SlowestMagnetTime = data.ReadLittleEndianUInt16();
        }

        public uint ScaledOutputQuantity
        { get; set; }

        public ushort ScaledOutputPulse
        { get; set; }

        public ushort ScaledOutputPulseTime
        { get; set; }

        public ushort SetPoint
        { get; set; }

        public uint FlowRate
        { get; set; }

        public ushort Dampening
        { get; set; }

        public ushort Hysteresis
        { get; set; }

        public ushort SlowestMagnetTime
        { get; set; }

        public void AppendToLog(TextWriter builder)
        {
            builder.Write("OutputDefinition => ScaledOutputQuantity-");
            builder.Write(this.ScaledOutputQuantity.ToString());
            builder.Write(" SetPoint-");
            builder.Write(this.SetPoint.ToString());
            builder.Write(" FlowRate-");
            builder.Write(this.FlowRate.ToString());
            builder.Write(" SlowestMagnetTime-");
            builder.Write(this.SlowestMagnetTime.ToString());
            builder.WriteLine();
        }

        /// <summary>
        /// Must stay in step with the constructor field for field. FlowRate is the only 32-bit
        /// binary field, so swapping its position with a 16-bit field would shift all later bytes
        /// by two.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndianBCD(this.ScaledOutputQuantity, 8);
            stream.WriteLittleEndian(this.ScaledOutputPulse);
            stream.WriteLittleEndian(this.ScaledOutputPulseTime);
            stream.WriteLittleEndian(this.SetPoint);
            stream.WriteLittleEndian(this.FlowRate);
            stream.WriteLittleEndian(this.Dampening);
            stream.WriteLittleEndian(this.Hysteresis);
            stream.WriteLittleEndian(this.SlowestMagnetTime);
        }
    }
}
