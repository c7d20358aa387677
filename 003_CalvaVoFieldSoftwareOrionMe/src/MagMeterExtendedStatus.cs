/*
 * Decodes the 10-byte extended mag meter status on top of the flags the base classes read from
 * bytes 0 and 1. Bytes 2 to 4 hold meter size, unit, product code, dial count, measuring mode and
 * resolution. Bytes 5 to 8 hold a little-endian 32-bit secondary total, and byte 9 holds alarm
 * flags. Format lets the base classes rewrite bytes 0 and 1 first, then packs the same fields back
 * into the same bit positions.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class MagMeterExtendedStatus : MagMeterStatus
    {
        public MagMeterExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            this.MeterSize = (MagMeterSize)rawData.ReadData(2, 0, 6);
            this.UnitOfMeasure = (MagMeterUnitOfMeasure)rawData.ReadData(3, 0, 4);
            this.ProductCode = (MagMeterProductCode)rawData.ReadData(3, 4, 4);
            // The 3-bit field holds the dial count minus three, so stored values 0 to 7 mean 3 to
            // 10 dials, and Format subtracts the three again.
            this.Dials = (byte)(rawData.ReadData(4, 0, 3) + 3);
            this.MeasuringMode = (MagMeterMeasuringMode)rawData.ReadData(4, 3, 1);
            byte resolution = rawData.ReadData(4, 4, 4);
            // A zero nibble leaves Resolution null. Otherwise a value r gives 10^(5 − r): r = 3
            // gives 100, and r = 7 gives 0.01.
            if (resolution != 0)
                this.Resolution = Math.Pow(10, -1 * resolution + 5);
            this.SecondaryFlowTotal = rawData.ReadLittleEndianUInt32(5);
            this.DetectorAlarm = rawData.ReadFlag(9, 0);
            this.EmptyPipe = rawData.ReadFlag(9, 1);
            this.ADERangeAlarm = rawData.ReadFlag(9, 2);
            this.FullScaleFlow = rawData.ReadFlag(9, 3);
            this.RolloverStatusAlarm = rawData.ReadFlag(9, 4);
            this.RolloverErrorAlarm = rawData.ReadFlag(9, 5);
            this.FlowSimulationStatus = rawData.ReadFlag(9, 6);
        }

        protected override void Format()
        {
            base.Format();

            RawData.SetData(2, 0, 6, (byte)this.MeterSize);
            RawData.SetData(3, 0, 4, (byte)this.UnitOfMeasure);
            RawData.SetData(3, 4, 4, (byte)this.ProductCode);
            RawData.SetData(4, 0, 3, (byte)(this.Dials - 3));
            RawData.SetData(4, 3, 1, (byte)this.MeasuringMode);
            // Inverts the constructor's mapping: 0.01 gives −(−2) + 5 = 7, and null is stored as
            // 0.
            RawData.SetData(4, 4, 4, Resolution.HasValue ? (byte)(Math.Log10(Resolution.Value) * -1 + 5) : (byte)0);
            RawData.WriteLittleEndian(5, this.SecondaryFlowTotal);
            RawData.SetFlag(9, 0, DetectorAlarm);
            RawData.SetFlag(9, 1, EmptyPipe);
            RawData.SetFlag(9, 2, ADERangeAlarm);
            RawData.SetFlag(9, 3, FullScaleFlow);
            RawData.SetFlag(9, 4, RolloverStatusAlarm);
            RawData.SetFlag(9, 5, RolloverErrorAlarm);
            RawData.SetFlag(9, 6, FlowSimulationStatus);
        }

        public bool ADERangeAlarm { get; set; }
        public bool DetectorAlarm { get; set; }
        public byte Dials { get; set; }
        public bool EmptyPipe { get; set; }
        /// <summary>
        /// Ten to the power of the dial count, so 8 dials gives 100,000,000.
        /// </summary>
        public override uint EstimatedRollover { get { return (uint)Math.Pow(10, this.Dials); } }
        public bool FlowSimulationStatus { get; set; }
        public bool FullScaleFlow { get; set; }
        public MagMeterMeasuringMode MeasuringMode { get; set; }
        public MagMeterSize MeterSize { get; set; }
        public MagMeterProductCode ProductCode { get; set; }
        public double? Resolution { get; set; }
        public bool RolloverErrorAlarm { get; set; }
        public bool RolloverStatusAlarm { get; set; }
        public uint SecondaryFlowTotal { get; set; }
        public MagMeterUnitOfMeasure UnitOfMeasure { get; set; }
    }
}
