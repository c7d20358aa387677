/*
 * Holds positive and negative readings for three sensors as six public 16-bit fields. They are
 * read little-endian from the reply in the order sensor 1 positive, sensor 1 negative, then
 * sensors 2 and 3 the same way. The class has no WriteTo and is only parsed.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class SensorLevels
    {
        public ushort Sensor1PositiveRead;
        public ushort Sensor1NegativeRead;
        public ushort Sensor2PositiveRead;
        public ushort Sensor2NegativeRead;
        public ushort Sensor3PositiveRead;
        public ushort Sensor3NegativeRead;

        public SensorLevels()
        {
        }

        public SensorLevels(Stream stream)
        {
            this.Sensor1PositiveRead = stream.ReadLittleEndianUInt16();
            this.Sensor1NegativeRead = stream.ReadLittleEndianUInt16();
            this.Sensor2PositiveRead = stream.ReadLittleEndianUInt16();
            this.Sensor2NegativeRead = stream.ReadLittleEndianUInt16();
            this.Sensor3PositiveRead = stream.ReadLittleEndianUInt16();
            this.Sensor3NegativeRead = stream.ReadLittleEndianUInt16();
        }
    }
}
