/*
 * Decodes a seven-byte CE gas status. Bytes 1 and 2 give the counter numerator and denominator,
 * and bytes 3 to 6 give a little-endian rollover, which is also reported as the estimated
 * rollover.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CeGasStatus : CeStatus
    {
        public byte CounterNumerator { get; set; }
        public byte CounterDenominator { get; set; }
        public byte DriveCircleIndex { get; set; }
        public uint Rollover { get; set; }

        public CeGasStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            if (rawData.Length != 7)
                throw new ArgumentException("rawData");

            this.CounterNumerator = rawData[1];
            this.CounterDenominator = rawData[2];
            this.Rollover = rawData.ReadLittleEndianUInt32(3);
        }

        public override uint EstimatedRollover
        {
            get { return this.Rollover; }
        }
    }
}
