/*
 * Adds meter size and type, unit of measure, dial count and encoder type to the base status. The
 * constructor unpacks them with ReadData, and Format, after the base fields, packs each back with
 * SetData at the same positions it was read from.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ADEExtendedStatus : ADEStatus
    {
        public ADEExtendedStatus(EndpointType endpintType, byte[] rawData) : base(endpintType, rawData)
        {
            this.MeterSizeAndType = (MeterSizeAndType)rawData.ReadData(2, 0, 6);
            this.UnitOfMeasure = (UnitOfMeasure)rawData.ReadData(3, 0, 3);
            
            // The dial count is stored as count minus three: a raw 0 means 3 dials and a raw 5
            // means 8.
            this.Dials = (byte)(rawData.ReadData(4, 0, 3) + 3);
            this.EncoderType = (EncoderType)rawData.ReadData(4, 3, 3);
        }

        protected override void Format()
        {
            base.Format();
            this.RawData.SetData(2, 0, 6, (byte)this.MeterSizeAndType);
            this.RawData.SetData(3, 0, 3, (byte)this.UnitOfMeasure);
            this.RawData.SetData(4, 0, 3, (byte)(this.Dials - 3));
            this.RawData.SetData(4, 3, 3, (byte)this.EncoderType);
        }

        public byte Dials { get; set; }
        public EncoderType EncoderType { get; set; }

        public override uint EstimatedRollover
        {
            // For example, 6 dials give 10^6 = 1,000,000.
            get { return (uint)Math.Pow(10, this.Dials); }
        }

        public MeterSizeAndType MeterSizeAndType { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
    }
}
