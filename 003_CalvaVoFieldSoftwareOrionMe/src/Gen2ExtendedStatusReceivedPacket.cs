/*
 * Extends the extended-status packet with product and functional code bytes that follow RSSI and
 * LQI in the payload. readTail is passed to the base as its RSSI flag, so the base reads the
 * status block and RSSI/LQI before this constructor reads the two code bytes. CreateDualGen2 works
 * like CreateDual: the first instance reads only the first status block. The second reads the rest
 * and copies all four tail values into the first.
 */
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class Gen2ExtendedStatusReceivedPacket : ExtendedStatusReceivedPacket
    {
        public Gen2ExtendedStatusReceivedPacket(MeTransceiverFramingPacket rawPacket) : this(rawPacket, true, null)
        {
        }

        protected Gen2ExtendedStatusReceivedPacket(MeTransceiverFramingPacket rawPacket, bool readTail, Gen2ExtendedStatusReceivedPacket other) : base(rawPacket, readTail, other)
        {
            if (readTail)
            {
                Stream stream = rawPacket.Payload;
                this.ProductCode = (byte)stream.ReadByte();
                this.FunctionalCodeType = (byte)stream.ReadByte();

                // The base constructor has already copied RSSI and LQI into other; this adds the
                // two code bytes.
                if (other != null)
                {
                    other.ProductCode = ProductCode;
                    other.FunctionalCodeType = FunctionalCodeType;
                }
            }
        }

        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDualGen2(MeTransceiverFramingPacket rawPacket)
        {
            List<ParsedTransceiverReceivedPacket> result = new List<ParsedTransceiverReceivedPacket>();

            Gen2ExtendedStatusReceivedPacket instance = new Gen2ExtendedStatusReceivedPacket(rawPacket, false, null);
            result.Add(instance.AdujstSerialNumber(true));

            Gen2ExtendedStatusReceivedPacket otherInstance = new Gen2ExtendedStatusReceivedPacket(rawPacket, true, instance);
            result.Add(otherInstance.AdujstSerialNumber(false));
            return result;
        }

        public byte FunctionalCodeType
        {
            get;
            set;
        }

        public byte ProductCode
        {
            get;
            set;
        }
    }
}
