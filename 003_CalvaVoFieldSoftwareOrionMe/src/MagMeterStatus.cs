/*
 * Adds the mag meter's encoder error, reverse flow, leak and bad encoder flags to the common ME
 * status. The constructor reads them, and Format writes them back at the same positions: bits 1, 3
 * and 5 of byte 0 and bit 7 of byte 1.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class MagMeterStatus : MeStatus
    {
        public MagMeterStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            this.EncoderError = this.RawData.ReadFlag(0, 1);
            this.ReverseFlow = this.RawData.ReadFlag(0, 3);
            this.Leak = this.RawData.ReadFlag(0, 5);
            this.BadEncoder = this.RawData.ReadFlag(1, 7);
        }

        protected override void Format()
        {
            base.Format();

            RawData.SetFlag(0, 1, EncoderError);
            RawData.SetFlag(0, 3, ReverseFlow);
            RawData.SetFlag(0, 5, Leak);
            RawData.SetFlag(1, 7, BadEncoder);
        }

        public bool BadEncoder { get; set; }
        public bool EncoderError { get; set; }
        public bool Leak { get; set; }
        public bool ReverseFlow { get; set; }
    }
}
