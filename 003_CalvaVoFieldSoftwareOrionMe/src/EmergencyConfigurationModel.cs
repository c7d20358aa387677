/*
 * Holds an emergency configuration record and converts it to and from a 17-byte wire form: one
 * mask byte, then four little-endian 32-bit thresholds. The stream constructor and WriteStream
 * handle the fields in the same order, so any change to the layout has to be made in both. The
 * parameterless constructor leaves every field zero, for callers that set the properties before
 * writing.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class EmergencyConfigurationModel
    {
        byte emergencyStatusMask;
        UInt32 odometerThreshold;
        UInt32 lowerExessiveUsageThreshold;
        UInt32 upperExessiveUsageThreshold;
        UInt32 unauthorixedThreshold;

        public EmergencyConfigurationModel()
        {
        }

        public EmergencyConfigurationModel(Stream stream)
        {
            // The mask sits at offset 0, so the thresholds start at offsets 1, 5, 9 and 13.
            emergencyStatusMask = (byte)stream.ReadByte();
            odometerThreshold = stream.ReadLittleEndianUInt32();
            lowerExessiveUsageThreshold = stream.ReadLittleEndianUInt32();
            upperExessiveUsageThreshold = stream.ReadLittleEndianUInt32();
            unauthorixedThreshold = stream.ReadLittleEndianUInt32();
        }

        /// <summary>
        /// Writes 1 + 4 × 4 = 17 bytes at the stream's current position, in the order the stream
        /// constructor reads them.
        /// </summary>
        public void WriteStream(Stream stream)
        {
            stream.WriteByte(emergencyStatusMask);
            stream.WriteLittleEndian(odometerThreshold);
            stream.WriteLittleEndian(lowerExessiveUsageThreshold);
            stream.WriteLittleEndian(upperExessiveUsageThreshold);
            stream.WriteLittleEndian(unauthorixedThreshold);
        }

        public byte EmergencyStatusMask
        {
            get { return emergencyStatusMask; }
            set { emergencyStatusMask = value; }
        }

        public UInt32 OdometerThreshold
        {
            get { return odometerThreshold; }
            set { odometerThreshold = value; }
        }

        public UInt32 LowerExessiveUsageThreshold
        {
            get { return lowerExessiveUsageThreshold; }
            set { lowerExessiveUsageThreshold = value; }
        }

        public UInt32 UpperExessiveUsageThreshold
        {
            get { return upperExessiveUsageThreshold; }
            set { upperExessiveUsageThreshold = value; }
        }

        public UInt32 UnauthorixedThreshold
        {
            get { return unauthorixedThreshold; }
            set { unauthorixedThreshold = value; }
        }
    }
}
