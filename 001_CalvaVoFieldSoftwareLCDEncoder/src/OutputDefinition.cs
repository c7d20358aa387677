/*
 * Holds the scaled output and flow settings: a quantity read with the BCD helper, followed by
 * seven plain values, six 16-bit and one 32-bit FlowRate. The stream constructor and WriteTo share
 * the same order and widths, so the record round-trips through OutputDefinitionCommand.
 */
using System;
using CalvaVo.FieldSoftware.IocContainer;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class OutputDefinition
    {
        public OutputDefinition()
        {
        }

        /// <summary>
        /// ScaledOutputQuantity is the only BCD field, and FlowRate uses the plain 32-bit reader.
        /// Keep the two encodings apart when editing.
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
        public UInt32 ScaledOutputQuantity { get; set; }

        public UInt16 ScaledOutputPulse { get; set; }

        public UInt16 ScaledOutputPulseTime { get; set; }

        public UInt16 SetPoint { get; set; }

        public UInt32 FlowRate { get; set; }

        public UInt16 Dampening { get; set; }

        public UInt16 Hysteresis { get; set; }

        public UInt16 SlowestMagnetTime { get; set; }

        /// <summary>
        /// Logs four of the eight fields: the quantity, SetPoint, FlowRate and SlowestMagnetTime.
        /// </summary>
        public void AppendToLog(TextWriter builder)
        {
            builder.Write("OutputDefinition => ");

            builder.Write("ScaledOutputQuantity-");
            builder.Write(ScaledOutputQuantity.ToString());


            builder.Write(" SetPoint-");
            builder.Write(SetPoint.ToString());


            builder.Write(" FlowRate-");
            builder.Write(FlowRate.ToString());


            builder.Write(" SlowestMagnetTime-");
            builder.Write(SlowestMagnetTime.ToString());


            builder.WriteLine();
        }

        /// <summary>
        /// Must mirror the constructor field for field. FlowRate, being a UInt32, goes through a
        /// different WriteLittleEndian overload than the 16-bit fields.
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
