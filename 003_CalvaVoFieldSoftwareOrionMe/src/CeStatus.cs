/*
 * Status block for CE endpoints, decoded from a 1- or 7-byte buffer in the constructor and encoded
 * again by Format. The constructor maps raw endpoint types 6 and 5 to RepeatedGas and
 * RepeatedWater, and Format maps them back, so the value survives a round trip. The flags read at
 * the (0, n) positions are written back to the same positions.
 */
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class CeStatus : Status
    {
        public bool EncoderError
        {
            get;
            set;
        }

        public override uint EstimatedRollover
        {
            // Every CE status reports this fixed rollover, unlike GasExtendedStatus, which reports
            // the value read from its data.
            get { return 1000000u; }
        }

        public bool Leak
        {
            get;
            set;
        }

        public bool ReverseFlow
        {
            get;
            set;
        }

        public CeStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // Any other length is rejected before any bit is read, including an empty array.
            if (rawData.Length != 1 && rawData.Length != 7)
            {
                throw new ArgumentException("rawData");
            }

            if ((byte)endpointType == 6)
            {
                this.EndpointType = EndpointType.RepeatedGas;
            }
            else if ((byte)endpointType == 5)
            {
                this.EndpointType = EndpointType.RepeatedWater;
            }

            this.NoUsage = this.RawData.ReadFlag(0, 3);
            this.ReverseFlow = this.RawData.ReadFlag(0, 4);
            this.Leak = this.RawData.ReadFlag(0, 5);
            this.Tamper = this.RawData.ReadFlag(0, 7);
            // This value is only derived: Format writes no bit for it, so setting it does not
            // change RawData.
            this.EncoderError = this.Leak && this.NoUsage;
        }

        protected override void Format()
        {
            byte endpointTypeSetting = 0;

            if (this.EndpointType == EndpointType.RepeatedGas)
            {
                endpointTypeSetting = 6;
            }
            else if (this.EndpointType == EndpointType.RepeatedWater)
            {
                endpointTypeSetting = 5;
            }
            else
            {
                endpointTypeSetting = (byte)this.EndpointType;
            }

            this.RawData.SetData(0, 0, 3, endpointTypeSetting);

            this.RawData.SetFlag(0, 3, this.NoUsage);
            this.RawData.SetFlag(0, 4, this.ReverseFlow);
            this.RawData.SetFlag(0, 5, this.Leak);
            this.RawData.SetFlag(0, 7, this.Tamper);
        }
    }
}
