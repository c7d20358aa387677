/*
 * Holds the register's manufacturing block and maps it to and from bytes. The layout is a lock
 * byte, a 9-digit BCD serial number, a 64-bit little-endian number, week and year bytes, a 16-bit
 * timer, a product version byte and an alarm days byte. The stream constructor and WriteTo walk
 * that layout in the same order, which differs from the order the properties are declared in.
 * AppendToLog prints every property on one line.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class ManufacturingInformation
    {
        public ManufacturingInformation()
        { }

        /// <summary>
        /// If the Stream ends early, ReadByte gives -1, which the byte casts store as 255.
        /// </summary>
        public ManufacturingInformation(Stream data)
        {
            this.LockLevel = (byte)data.ReadByte();
            this.SerialNumber = data.ReadLittleEndianBCDUInt32(9);
            // All 64 bits are kept, so WriteTo sends the number back as it was read.
            this.ManufacturingNumber = data.ReadLittleEndianUInt64();
            this.ManufacturingWeek = (byte)data.ReadByte();
            this.ManufacturingYear = (byte)data.ReadByte();
            this.LifeTimer = data.ReadLittleEndianUInt16();
            this.ProductVersion = (byte)data.ReadByte();
            this.AlarmDays = (byte)data.ReadByte();
        }

        public uint SerialNumber
        { get; set; }

        public byte LockLevel
        { get; set; }

        public ulong ManufacturingNumber
        { get; set; }

        public byte ManufacturingWeek
        { get; set; }

        public byte ManufacturingYear
        { get; set; }

        public ushort LifeTimer
        { get; set; }

        /// <summary>
        /// The constructor does not read Version and WriteTo does not write it. It keeps whatever a
        /// caller assigns, zero by default, and appears only in AppendToLog.
        /// </summary>
        public byte Version
        { get; set; }

        public byte ProductVersion
        { get; set; }

        public byte AlarmDays
        { get; set; }

        public void AppendToLog(TextWriter builder)
        {
            builder.Write("ManufacturingInformation => SerialNumber-");
            builder.Write(this.SerialNumber.ToString());
            builder.Write(" LockLevel-");
            builder.Write(this.LockLevel.ToString());
            builder.Write(" ManufacturingNumber-");
            builder.Write(this.ManufacturingNumber.ToString());
            builder.Write(" ManufacturingWeek-");
            builder.Write(this.ManufacturingWeek.ToString());
            builder.Write(" ManufacturingYear-");
            builder.Write(this.ManufacturingYear.ToString());
            builder.Write(" LifeTimer-");
            builder.Write(this.LifeTimer.ToString());
            builder.Write(" Version-");
            builder.Write(this.Version.ToString());
            builder.Write(" ProductVersion-");
            builder.Write(this.ProductVersion.ToString());
            builder.Write(" AlarmDays-");
            builder.Write(this.AlarmDays.ToString());
            builder.WriteLine();
        }

        /// <summary>
        /// Field order and widths must match the stream constructor exactly, because nothing in the
        /// written bytes marks where a field starts.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            stream.WriteByte(this.LockLevel);
            stream.WriteLittleEndianBCD(this.SerialNumber, 9);
            // All 64 bits of ManufacturingNumber are sent as they are.
            stream.WriteLittleEndian(this.ManufacturingNumber);
            stream.WriteByte(this.ManufacturingWeek);
            stream.WriteByte(this.ManufacturingYear);
            stream.WriteLittleEndian(this.LifeTimer);
            stream.WriteByte(this.ProductVersion);
            stream.WriteByte(this.AlarmDays);
        }
    }
}
