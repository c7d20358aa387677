/*
 * Decodes and re-encodes the ELCD status flags that sit on top of the common ME status bits. The
 * constructor copies bits out of the raw bytes into properties. Format, which the base WriteTo
 * calls, writes those properties back into the same array. Bits in byte 2 are handled only for the
 * 3-byte form.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ELCDStatus : MeStatus
    {
        public ELCDStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            this.EncoderError = this.RawData.ReadFlag(0, 1);
            this.ReverseFlow = this.RawData.ReadFlag(0, 3);
            this.Leak = this.RawData.ReadFlag(0, 5);
            this.BadEncoder = this.RawData.ReadFlag(1, 7);

            // Byte 2 exists only in the 3-byte form, so for the 2-byte and 10-byte forms these
            // five properties stay false.
            if (rawData.Length == 3)
            {
                this.EncoderRemoval = this.RawData.ReadFlag(2, 0);
                this.EncoderTemperature = this.RawData.ReadFlag(2, 1);
                this.EncoderEndOfLife = this.RawData.ReadFlag(2, 2);
                this.EncoderProgrammed = this.RawData.ReadFlag(2, 6);
                this.EncoderTamper = this.RawData.ReadFlag(2, 7);
            }
        }

        protected override void Format()
        {
            base.Format();

            RawData.SetFlag(0, 1, EncoderError);
            RawData.SetFlag(0, 3, ReverseFlow);
            RawData.SetFlag(0, 5, Leak);
            RawData.SetFlag(1, 7, BadEncoder);

            if (RawData.Length == 3)
            {
                RawData.SetFlag(2, 0, EncoderRemoval);
                RawData.SetFlag(2, 1, EncoderTemperature);
                RawData.SetFlag(2, 2, EncoderEndOfLife);
                // The constructor never reads bits 3 to 5 of byte 2. On write, they copy NoUsage,
                // ReverseFlow and Leak, which were read from byte 0.
                RawData.SetFlag(2, 3, NoUsage);
                RawData.SetFlag(2, 4, ReverseFlow);
                RawData.SetFlag(2, 5, Leak);
                RawData.SetFlag(2, 6, EncoderProgrammed);
                RawData.SetFlag(2, 7, EncoderTamper);
            }

        }
        public bool BadEncoder { get; set; }
        public bool EncoderEndOfLife { get; set; }
        public bool EncoderError { get; set; }
        public bool EncoderProgrammed { get; set; }
        public bool EncoderRemoval { get; set; }
        public bool EncoderTamper { get; set; }
        public bool EncoderTemperature { get; set; }
		/// <summary>
		/// Overrides the base estimate of 1,000,000 with 100,000,000.
		/// </summary>
		public override uint EstimatedRollover { get { return 100000000; } }
        public bool Leak { get; set; }
        public bool ReverseFlow { get; set; }
    }
}
