/*
 * Holds the encoder's factory record: a byte packing encoder type and lock flag, a serial number
 * handled by the BCD helpers, a 64-bit manufacturing number, build week and year, a life timer,
 * the product version and alarm days. The stream constructor unpacks the first byte and WriteTo
 * packs it again, so a record read from the encoder can be programmed back with the same layout.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class ManufacturingInformation
    {
        public ManufacturingInformation()
        {
        }

        public ManufacturingInformation(Stream data)
        {
            // Bit 0 is the lock flag and the other seven bits are the type. For example, 0x41
            // gives EncoderType 0x40 (LCDEncoderWith420) and Locked true. A byte outside the enum
            // still casts to an unnamed value.
            var typeAndLock = (byte)data.ReadByte();
            this.EncoderType = (LCD420EncoderTypes)(typeAndLock & 0xFE);
            this.Locked = (typeAndLock & 0x1) == 0x1;
            this.SerialNumber = data.ReadLittleEndianBCDSerialNumber(9);
            // All eight bytes are kept, so WriteTo sends the number back as it was read.
            this.ManufacturingNumber = data.ReadLittleEndianUInt64();
            this.ManufacturingWeek = (byte)data.ReadByte();
            this.ManufacturingYear = (byte)data.ReadByte();
            this.LifeTimer = data.ReadLittleEndianUInt16();
            this.ProductVersion = (byte)data.ReadByte();
            this.AlarmDays = (byte)data.ReadByte();
        }

        public LCD420EncoderTypes EncoderType { get; set; }

        public string SerialNumber { get; set; }

        public Boolean Locked { get; set; }

        public UInt64 ManufacturingNumber { get; set; }

        public Byte ManufacturingWeek { get; set; }

        public Byte ManufacturingYear { get; set; }

        public UInt16 LifeTimer { get; set; }

        public Byte Version { get; set; }

        public Byte ProductVersion { get; set; }

        public Byte AlarmDays { get; set; }

        /// <summary>
        /// SerialNumber is null on a default-constructed instance, so logging such an instance
        /// throws NullReferenceException.
        /// </summary>
        public void AppendToLog(TextWriter builder)
        {
            builder.Write("ManufacturingInformation => ");
            builder.Write("SerialNumber-");
            builder.Write(SerialNumber.ToString());

            builder.Write(" EncoderType-");
            builder.Write(EncoderType.ToString());

            builder.Write(" Locked- ");
            builder.Write(Locked);

            builder.Write(" ManufacturingNumber-");
            builder.Write(ManufacturingNumber.ToString());

            builder.Write(" ManufacturingWeek-");
            builder.Write(ManufacturingWeek.ToString());

            builder.Write(" ManufacturingYear-");
            builder.Write(ManufacturingYear.ToString());

            builder.Write(" LifeTimer-");
            builder.Write(LifeTimer.ToString());

            builder.Write(" Version-");
            builder.Write(Version.ToString());

            builder.Write(" ProductVersion-");
            builder.Write(ProductVersion.ToString());

            builder.Write(" AlarmDays-");
            builder.Write(AlarmDays.ToString());

            builder.WriteLine();
        }

        /// <summary>
        /// Rebuilds the first byte by OR-ing the lock bit into the type, mirroring the constructor.
        /// For example, 0x40 with Locked true is written as 0x41.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            byte type = (byte)EncoderType;
            if (Locked)
            {
                type |= 1;
            }

            stream.WriteByte(type);
            // SerialNumber must hold a decimal digit string that fits in UInt64. A null value,
            // other characters or a value that is too large make Parse throw after the type byte
            // has already been written.
            stream.WriteLittleEndianBCD(UInt64.Parse(SerialNumber), 9);
            // Written as all eight bytes.
            stream.WriteLittleEndian(ManufacturingNumber);
            stream.WriteByte(ManufacturingWeek);
            stream.WriteByte(ManufacturingYear);
            stream.WriteLittleEndian(LifeTimer);
            stream.WriteByte(ProductVersion);
            stream.WriteByte(AlarmDays);
        }
    }
}
