/*
 * Decodes four boolean flags from an endpoint's raw status bytes and writes them back when the
 * status is re-encoded. The constructor reads them after the base class has processed the same
 * buffer, and Format runs the base encoding first so these flags are applied last.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ADEStatus : MeStatus
    {
        #region construction

        public ADEStatus(EndpointType endpintType, byte[] rawData)
            : base(endpintType, rawData)
        {
            EncoderError = rawData.ReadFlag(0, 0x01);
            ReverseFlow = rawData.ReadFlag(0, 0x03);
            Leak = rawData.ReadFlag(0, 0x05);
            BadEncoder = rawData.ReadFlag(1, 0x07);
        }

        #endregion

        protected override void Format()
        {
            // set the base values
            base.Format();

            // encoder error
            RawData.SetFlag(0, 0x01, EncoderError);
            RawData.SetFlag(0, 0x03, ReverseFlow);
            RawData.SetFlag(0, 0x05, Leak);
            RawData.SetFlag(1, 0x07, BadEncoder);
        }

        #region properties

        public bool BadEncoder { get; set; }

        public bool EncoderError { get; set; }

        public bool Leak { get; set; }

        public bool ReverseFlow { get; set; }

        #endregion
    }
}
