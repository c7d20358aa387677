/*
 * Common base for the ME status layouts. It accepts only 2-, 3- and 10-byte arrays and maps bits
 * 0, 2, 4, 6 and 7 of byte 0 to the shared flags, which Format writes back after the base Format.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class MeStatus : Status
    {
        public MeStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // Any other length throws, so subclasses can rely on bytes 0 and 1 existing.
            if (rawData.Length != 2 && rawData.Length != 3 && rawData.Length != 10)
                throw new ArgumentException("rawData");

            this.Programmed = this.RawData.ReadFlag(0, 0);
            this.Tamper = this.RawData.ReadFlag(0, 2);
            this.NoUsage = this.RawData.ReadFlag(0, 4);
            this.MobileModeIndicator = this.RawData.ReadFlag(0, 6);
            this.LowBattery = this.RawData.ReadFlag(0, 7);
        }

        protected override void Format()
        {
            base.Format();

            RawData.SetFlag(0, 0, Programmed);
			RawData.SetFlag(0, 2, Tamper);
			RawData.SetFlag(0, 4, NoUsage);
			RawData.SetFlag(0, 6, MobileModeIndicator);
			RawData.SetFlag(0, 7, LowBattery);
        }

        public bool LowBattery { get; set; }
        public bool MobileModeIndicator { get; set; }
        public bool Programmed { get; set; }
    }
}
