/*
 * Holds six 16-bit sensor readings, a positive and a negative one for each of three sensors, as
 * public fields with no write-back.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class SensorLevels
    {
        public UInt16 Sensor1PositiveRead;
        public UInt16 Sensor1NegativeRead;
        public UInt16 Sensor2PositiveRead;
        public UInt16 Sensor2NegativeRead;
        public UInt16 Sensor3PositiveRead;
        public UInt16 Sensor3NegativeRead;

        public SensorLevels()
        {
        }

        /// <summary>
        /// Reads positive then negative for sensors 1, 2 and 3 in turn. This order is the only
        /// mapping from reply bytes to fields.
        /// </summary>
        public SensorLevels(Stream stream)
        {
            Sensor1PositiveRead = stream.ReadLittleEndianUInt16();
            Sensor1NegativeRead = stream.ReadLittleEndianUInt16();
            Sensor2PositiveRead = stream.ReadLittleEndianUInt16();
            Sensor2NegativeRead = stream.ReadLittleEndianUInt16();
            Sensor3PositiveRead = stream.ReadLittleEndianUInt16();
            Sensor3NegativeRead = stream.ReadLittleEndianUInt16();
        }
    }
}
