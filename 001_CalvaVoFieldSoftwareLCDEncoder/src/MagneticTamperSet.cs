/*
 * Holds the magnetic tamper limits: two 16-bit limits and one offset byte, read and written in the
 * same order so a record round-trips.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class MagneticTamperSet
    {
        public MagneticTamperSet()
        {
        }

        /// <summary>
        /// If the stream ends early, ReadByte returns -1, which the cast stores as 0xFF.
        /// </summary>
        public MagneticTamperSet(Stream data)
        {
            this.BiasLimit = data.ReadLittleEndianUInt16();
            this.RemovalLimit = data.ReadLittleEndianUInt16();
            this.TemperatureOffset = (byte)data.ReadByte();
        }

        public UInt16 BiasLimit { get; set; }

        public UInt16 RemovalLimit { get; set; }

        public Byte TemperatureOffset { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndian(BiasLimit);
            stream.WriteLittleEndian(RemovalLimit);
            stream.WriteByte(TemperatureOffset);
        }
    }
}
