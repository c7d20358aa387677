/*
 * Adds Leak and IndexChanged to MeStatus, read from raw flag positions (0, 5) and (1, 7). Format
 * writes them back to the same positions after the base fields. EstimatedRollover is fixed at
 * 10,000,000 for this status type.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class RTRStatus : MeStatus
    {
        #region Constructors and Destructors

        public RTRStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            this.Leak = rawData.ReadFlag(0, 5);
            this.IndexChanged = rawData.ReadFlag(1, 7);
        }

        #endregion

        #region Public Properties

        public override uint EstimatedRollover
        {
            get
            {
                return 10000000;
            }
        }

        public bool IndexChanged { get; set; }

        public bool Leak { get; set; }

        #endregion

        #region Methods

        protected override void Format()
        {
            base.Format();

            this.RawData.SetFlag(0, 5, this.Leak);
            this.RawData.SetFlag(1, 7, this.IndexChanged);
        }

        #endregion
    }
}
