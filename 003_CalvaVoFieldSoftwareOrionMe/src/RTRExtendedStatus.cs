/*
 * Extends RTRStatus with meter size and type and unit of measure, read from the raw bytes with
 * ReadData(2, 0, 6) and ReadData(3, 0, 3). Format writes the same positions back with SetData
 * after the base fields, so read and write arguments must stay in step.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class RTRExtendedStatus : RTRStatus
    {
        #region Constructors and Destructors

        public RTRExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            this.MeterSizeAndType =
                (MeterSizeAndType)rawData.ReadData(2, 0, 6);
            this.UnitOfMeasure = (UnitOfMeasure)rawData.ReadData(3, 0, 3);
        }

        #endregion

        #region Public Properties

        public MeterSizeAndType MeterSizeAndType { get; set; }

        public UnitOfMeasure UnitOfMeasure { get; set; }

        #endregion

        #region Methods

        protected override void Format()
        {
            base.Format();
            this.RawData.SetData(2, 0, 6, (byte)this.MeterSizeAndType);
            this.RawData.SetData(3, 0, 3, (byte)this.UnitOfMeasure);
        }

        #endregion
    }
}
