/*
 * Decodes an extended status record into typed meter properties and encodes those properties back
 * into the same raw bytes. The constructor reads fields from fixed byte offsets after the base
 * class has processed the array, and Format calls the base Format and then writes each field back
 * at the same offset and bit range.
 */
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class ELCDExtendedStatus : ELCDStatus
    {

        public ELCDExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {

            // Fields occupy bytes 2 to 9 of rawData, so the array must hold at least 10 bytes.
            MeterSizeAndType = (MeterSizeAndType)rawData.ReadData(offset: 2, bitStart: 0, bitLength: 6);
            UnitOfMeasure = (UnitOfMeasure)rawData.ReadData(offset: 3, bitStart: 0, bitLength: 3);
            // The 3-bit field stores the dial count minus 3, so Dials ranges from 3 to 10; for
            // example, a raw value of 3 gives 6 dials.
            Dials = (byte)(rawData.ReadData(offset: 4, bitStart: 0, bitLength: 3) + 3);
            EncoderType = (EncoderType)rawData.ReadData(offset: 4, bitStart: 3, bitLength: 3);
            // Bytes 5 to 7 hold a 24-bit little-endian total, so the value never exceeds
            // 16,777,215.
            ReverseFlowTotal = rawData.ReadLittleEndianUInt24(offset: 5);
            // Byte 8 is read as signed, so a raw 0xFF becomes a flow rate of -1.
            FlowRate = unchecked((sbyte)rawData[8]);
            EncoderRemoval = rawData.ReadFlag(offset: 9, bitPosition: 0);
            EncoderTemperature = rawData.ReadFlag(offset: 9, bitPosition: 1);
            EncoderEndOfLife = rawData.ReadFlag(offset: 9, bitPosition: 2);
            EncoderProgrammed = rawData.ReadFlag(offset: 9, bitPosition: 6);
            EncoderTamper = rawData.ReadFlag(offset: 9, bitPosition: 7);

        }

        protected override void Format()
        {
            base.Format();
            // Each write below mirrors the matching read in the constructor, so a decode followed
            // by Format gives back the same bits for these fields.
            RawData.SetData(2, 0, 6, (byte)MeterSizeAndType);
            RawData.SetData(3, 0, 3, (byte)UnitOfMeasure);
            // The 3 is subtracted again to undo the offset added when decoding.
            RawData.SetData(4, 0, 3, (byte)(Dials - 3));
            RawData.SetData(4, 3, 3, (byte)EncoderType);
            RawData.WriteLittleEndianUInt24(5, ReverseFlowTotal);
            RawData[8] = unchecked((byte)FlowRate);
            RawData.SetFlag(9, 0, EncoderRemoval);
            RawData.SetFlag(9, 1, EncoderTemperature);
            RawData.SetFlag(9, 2, EncoderEndOfLife);
            // Bits 3 to 5 come from inherited properties that this constructor does not read.
            RawData.SetFlag(9, 3, NoUsage);
            RawData.SetFlag(9, 4, ReverseFlow);
            RawData.SetFlag(9, 5, Leak);
            RawData.SetFlag(9, 6, EncoderProgrammed);
            RawData.SetFlag(9, 7, EncoderTamper);

        }

        public byte Dials { get; set; }

        public EncoderType EncoderType { get; set; }

        public override uint EstimatedRollover
        {
            get
            {
                // The rollover is ten to the power of the dial count; for example, 6 dials gives
                // 1,000,000.
                return unchecked((uint)Math.Pow(10, Dials));
            }
        }

        public sbyte FlowRate { get; set; }

        public MeterSizeAndType MeterSizeAndType { get; set; }

        public uint ReverseFlowTotal { get; set; }

        public UnitOfMeasure UnitOfMeasure { get; set; }
    }
}
