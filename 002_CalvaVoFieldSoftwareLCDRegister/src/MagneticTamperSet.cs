/*
 * Holds the magnetic tamper settings as two little-endian 16-bit limits and one byte. The stream
 * constructor reads them and WriteTo writes them, both in that order. The parameterless
 * constructor starts every field at zero.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class MagneticTamperSet
    {
        public MagneticTamperSet()
        { }

        public MagneticTamperSet(Stream data)
        {
            this.BiasLimit = data.ReadLittleEndianUInt16();
            this.RemovalLimit = data.ReadLittleEndianUInt16();
            this.TemperatureOffset = (byte)data.ReadByte();
        }

        public ushort BiasLimit
        { get; set; }

        public ushort RemovalLimit
        { get; set; }

        public byte TemperatureOffset
        { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndian(this.BiasLimit);
            stream.WriteLittleEndian(this.RemovalLimit);
            stream.WriteByte(this.TemperatureOffset);
        }

    }
}
