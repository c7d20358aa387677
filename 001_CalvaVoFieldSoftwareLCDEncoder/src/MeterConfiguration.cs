/*
 * Holds the meter display configuration record: two increments and a percent increment read with
 * the BCD helpers, six single bytes, a 64-bit display model, a status field read with the 24-bit
 * helper, and a configuration byte. The stream constructor and WriteTo walk the fields in the same
 * order with the same widths. A record fetched by MeterConfigurationCommand can therefore be
 * edited and programmed back.
 */
using System;
using CalvaVo.FieldSoftware.IocContainer;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class MeterConfiguration : BaseEntity
    {
        public MeterConfiguration()
        {
        }

        /// <summary>
        /// The order here is the wire order, which differs from the declaration order of the
        /// properties below. Follow this list, and WriteTo, when adding or moving a field.
        /// </summary>
        public MeterConfiguration(Stream stream)
        {
            this.TotalIncrement = stream.ReadLittleEndianBCDUInt32(8);
            this.RateIncrement = stream.ReadLittleEndianBCDUInt32(8);
            // The cast to ushort keeps only the low 16 bits of the decoded value, so a decoded
            // 70000 would be stored as 4464.
            this.RatePercentIncrement = (ushort)stream.ReadLittleEndianBCDUInt32(4);
            this.RateInformation = (byte)stream.ReadByte();
            this.RateDecimal = (byte)stream.ReadByte();
            this.TotalDecimal = (byte)stream.ReadByte();
            this.Brackets = (byte)stream.ReadByte();
            this.ProgramWeek = (byte)stream.ReadByte();
            this.ProgramYear = (byte)stream.ReadByte();
            this.DisplayModel = stream.ReadLittleEndianUInt64();
            // The value is held in a UInt32 but is read and written only through the 24-bit
            // helpers.
            this.StatusBytes = stream.ReadLittleEndianUInt24();
            this.Configuration = (byte)stream.ReadByte();
        }

        public Byte Brackets { get; set; }

        public Byte Configuration { get; set; }

        public UInt64 DisplayModel { get; set; }

        public Byte ProgramWeek { get; set; }

        public Byte ProgramYear { get; set; }

        public Byte RateDecimal { get; set; }

        public UInt32 RateIncrement { get; set; }

        public Byte RateInformation { get; set; }

        public UInt16 RatePercentIncrement { get; set; }

        public Byte TotalDecimal { get; set; }

        public UInt32 TotalIncrement { get; set; }

        public UInt32 StatusBytes { get; set; }

        /// <summary>
        /// Logs every field except Configuration.
        /// </summary>
        public void AppendToLog(TextWriter builder)
        {
            builder.Write("Meter Configuration => ");
            builder.Write("Brackets-");
            builder.Write(Brackets.ToString());

            builder.Write(" DisplayModel-");
            builder.Write(DisplayModel);

            builder.Write(" ProgramYear-");
            builder.Write(ProgramYear.ToString());

            builder.Write(" ProgramWeek-");
            builder.Write(ProgramWeek.ToString());

            builder.Write(" RateDecimal-");
            builder.Write(RateDecimal.ToString());

            builder.Write(" RateIncrement-");
            builder.Write(RateIncrement.ToString());

            builder.Write(" RateInformation-");
            builder.Write(RateInformation.ToString());

            builder.Write(" RatePercentIncrement-");
            builder.Write(RatePercentIncrement.ToString());

            builder.Write(" StatusBytes-");
            builder.Write(StatusBytes.ToString());

            builder.Write(" TotalDecimal-");
            builder.Write(TotalDecimal.ToString());

            builder.Write(" TotalIncrement-");
            builder.Write(TotalIncrement.ToString());

            builder.WriteLine();
        }

        /// <summary>
        /// Uses the same BCD widths as the constructor, 8, 8 and 4. A mismatch in any width would
        /// shift every following field on the encoder.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndianBCD(TotalIncrement, 8);
            stream.WriteLittleEndianBCD(RateIncrement, 8);
            stream.WriteLittleEndianBCD(RatePercentIncrement, 4);
            stream.WriteByte(RateInformation);
            stream.WriteByte(RateDecimal);
            stream.WriteByte(TotalDecimal);
            stream.WriteByte(Brackets);
            stream.WriteByte(ProgramWeek);
            stream.WriteByte(ProgramYear);
            stream.WriteLittleEndian(DisplayModel);
            stream.WriteLittleEndianUInt24(StatusBytes);
            stream.WriteByte(Configuration);
        }
    }
}
