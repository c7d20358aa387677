/*
 * Parses a received frame into a Status built from a 10-byte block of the payload, optionally
 * followed by RSSI and LQI bytes. CreateDual turns one frame holding two status blocks into two
 * packets that share one RSSI/LQI tail. The two instances read rawPacket.Payload in turn, so the
 * first takes only block one. The second takes block two plus the tail, then copies RSSI and LQI
 * into the first.
 */
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ExtendedStatusReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public ExtendedStatusReceivedPacket(MeTransceiverFramingPacket rawPacket) : this(rawPacket, true, null)
        {
        }

        protected ExtendedStatusReceivedPacket(MeTransceiverFramingPacket rawPacket, bool readRssi, ExtendedStatusReceivedPacket other) : base(rawPacket)
        {
            Stream stream = rawPacket.Payload;
            byte[] data = new byte[10];
            stream.Read(data, 0, data.Length);

            this.Status = OrionMe.Status.Parse(data);

            if (readRssi)
            {
                this.CC1101RSSI = (byte)stream.ReadByte();
                this.LQI = (byte)stream.ReadByte();

                // Only CreateDual passes other; it copies the shared tail into the earlier
                // instance, which skipped it.
                if (other != null)
                {
                    other.CC1101RSSI = this.CC1101RSSI;
                    other.LQI = this.LQI;
                }
            }
        }

        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeTransceiverFramingPacket rawPacket)
        {
            List<ParsedTransceiverReceivedPacket> result = new List<ParsedTransceiverReceivedPacket>();

            ExtendedStatusReceivedPacket instance = new ExtendedStatusReceivedPacket(rawPacket, false, null);
            result.Add(instance.AdujstSerialNumber(true));

            ExtendedStatusReceivedPacket otherInstance = new ExtendedStatusReceivedPacket(rawPacket, true, instance);
            result.Add(otherInstance.AdujstSerialNumber(false));
            return result;
        }

        public byte CC1101RSSI
        {
            get;
            set;
        }

        public Status Status
        {
            get;
            private set;
        }

        public byte LQI
        {
            get;
            set;
        }
    }
}
