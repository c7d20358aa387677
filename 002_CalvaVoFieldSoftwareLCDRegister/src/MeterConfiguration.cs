/*
 * Holds the meter configuration block and converts it to and from bytes. The layout is two 8-digit
 * BCD values and one 4-digit BCD value, six single bytes, a 64-bit little-endian value, a 24-bit
 * value and a final configuration byte. The stream constructor and WriteTo walk this layout in the
 * same order, so a block read from the register can be edited and written back field by field.
 * AppendToLog writes one summary line.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class MeterConfiguration : BaseEntity
    {
        public MeterConfiguration()
        { }

        /// <summary>
        /// A 4-digit BCD value is at most 9999, so the cast of RatePercentIncrement to ushort keeps
        /// it whole.
        /// </summary>
        public MeterConfiguration(Stream stream)
        {
            this.TotalIncrement = stream.ReadLittleEndianBCDUInt32(8);
            this.RateIncrement = stream.ReadLittleEndianBCDUInt32(8);
            this.RatePercentIncrement = (ushort)stream.ReadLittleEndianBCDUInt32(4);
            this.RateInformation = (byte)stream.ReadByte();
            this.RateDecimal = (byte)stream.ReadByte();
            this.TotalDecimal = (byte)stream.ReadByte();
            this.Brackets = (byte)stream.ReadByte();
            this.ProgramWeek = (byte)stream.ReadByte();
            this.ProgramYear = (byte)stream.ReadByte();
            this.DisplayModel = stream.ReadLittleEndianUInt64();
            this.StatusBytes = stream.ReadLittleEndianUInt24();
            this.Configuration = (byte)stream.ReadByte();
        }

        public byte Brackets
        { get; set; }

        public byte Configuration
        { get; set; }

        public ulong DisplayModel
        { get; set; }

        public byte ProgramWeek
        { get; set; }

        public byte ProgramYear
        { get; set; }

        public byte RateDecimal
        { get; set; }

        public uint RateIncrement
        { get; set; }

        public byte RateInformation
        { get; set; }

        public ushort RatePercentIncrement
        { get; set; }

        public byte TotalDecimal
        { get; set; }

        public uint TotalIncrement
        { get; set; }

        public uint StatusBytes
        { get; set; }

        /// <summary>
        /// Configuration is left out of this line. DisplayModel goes through the ulong Write
        /// overload instead of ToString, which writes the same decimal digits.
        /// </summary>
        public void AppendToLog(TextWriter builder)
        {
            builder.Write("Meter Configuration => Brackets-");
            builder.Write(this.Brackets.ToString());
            builder.Write(" DisplayModel-");
            builder.Write(this.DisplayModel);
            builder.Write(" ProgramYear-");
            builder.Write(this.ProgramYear.ToString());
            builder.Write(" ProgramWeek-");
            builder.Write(this.ProgramWeek.ToString());
            builder.Write(" RateDecimal-");
            builder.Write(this.RateDecimal.ToString());
            builder.Write(" RateIncrement-");
            builder.Write(this.RateIncrement.ToString());
            builder.Write(" RateInformation-");
            builder.Write(this.RateInformation.ToString());
            builder.Write(" RatePercentIncrement-");
            builder.Write(this.RatePercentIncrement.ToString());
            builder.Write(" StatusBytes-");
            builder.Write(this.StatusBytes.ToString());
            builder.Write(" TotalDecimal-");
            builder.Write(this.TotalDecimal.ToString());
            builder.Write(" TotalIncrement-");
            builder.Write(this.TotalIncrement.ToString());
            builder.WriteLine();
        }

        /// <summary>
        /// Mirrors the stream constructor field for field. Any change on one side must also be made
        /// on the other, or a read-modify-write would shift every later field.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndianBCD(this.TotalIncrement, 8);
            stream.WriteLittleEndianBCD(this.RateIncrement, 8);
            stream.WriteLittleEndianBCD(this.RatePercentIncrement, 4);
            stream.WriteByte(this.RateInformation);
            stream.WriteByte(this.RateDecimal);
            stream.WriteByte(this.TotalDecimal);
            stream.WriteByte(this.Brackets);
            stream.WriteByte(this.ProgramWeek);
            stream.WriteByte(this.ProgramYear);
            stream.WriteLittleEndian(this.DisplayModel);
            stream.WriteLittleEndianUInt24(this.StatusBytes);
            stream.WriteByte(this.Configuration);
        }
    }
}
