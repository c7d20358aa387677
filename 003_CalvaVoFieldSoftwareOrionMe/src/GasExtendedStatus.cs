/*
 * Extends the gas status with a meter direction, drive-circle and pressure-factor indexes, a
 * counter ratio and a 32-bit rollover, all taken from bytes 2 to 8 of the raw data. The
 * constructor decodes them after the base classes decode their parts. Format encodes them after
 * base.Format, so each layer writes only its own fields.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class GasExtendedStatus : GasStatus
    {
        public byte CounterDenominator
        {
            get;
            set;
        }

        public byte CounterNumerator
        {
            get;
            set;
        }

        public byte DriveCircleIndex
        {
            get;
            set;
        }

        public override uint EstimatedRollover
        {
            // The rollover here comes from the packet data, not from a fixed constant as in
            // CeStatus.
            get { return this.Rollover; }
        }

        public MeterDirection MeterDirection
        {
            get;
            set;
        }

        public byte PressureFactorIndex
        {
            get;
            set;
        }

        public uint Rollover
        {
            get;
            set;
        }

        public GasExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // The arguments give this layout: byte 2 splits into a 1-bit direction and a 7-bit
            // index, and byte 4 into two 4-bit halves. The rollover takes little-endian bytes 5 to
            // 8, so rawData must hold at least 9 bytes.
            this.MeterDirection = (MeterDirection)rawData.ReadData(2, 0, 1);
            this.DriveCircleIndex = rawData.ReadData(2, 1, 7);
            this.PressureFactorIndex = rawData.ReadData(3, 0, 5);
            this.CounterDenominator = rawData.ReadData(4, 0, 4);
            this.CounterNumerator = rawData.ReadData(4, 4, 4);
            this.Rollover = rawData.ReadLittleEndianUInt32(5);
        }

        protected override void Format()
        {
            base.Format();

            this.RawData.SetData(2, 0, 1, (byte)this.MeterDirection);
            this.RawData.SetData(2, 1, 7, this.DriveCircleIndex);
            this.RawData.SetData(3, 0, 5, this.PressureFactorIndex);
            this.RawData.SetData(4, 0, 4, this.CounterDenominator);
            this.RawData.SetData(4, 4, 4, this.CounterNumerator);
            this.RawData.WriteLittleEndian(5, this.Rollover);
        }
    }
}
