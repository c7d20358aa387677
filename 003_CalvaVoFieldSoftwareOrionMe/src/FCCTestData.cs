namespace CalvaVo.FieldSoftware.OrionMe
{
    using System.IO;

    /* FCC test settings sent to the device for FCC testing. */
    public class FCCTestData
    {
        public enum FCCTestType
        {
            Hopping = 0,
            MessageTx = 1,
            DutyCycle = 2,
            LargeDataTransfer = 3,
        }
        public FCCTestType FCCTest { get; set; }//up to 4 possible values that can be sent (above).
        public byte Timeout { get; set; } //(minutes) the length of time before the device will end FCC testing on its own.
        public ushort PowerLevel { get; set; } //power level for the transmit power under FCC testing.


        public FCCTestData(FCCTestType fccTest, byte timeout, ushort powerLevel)
        {
            this.FCCTest = fccTest;
            this.Timeout = timeout;
            this.PowerLevel = powerLevel;
        }

       
        /// <summary>
        /// Only the test type byte is written; Timeout and PowerLevel are set but never serialized
        /// here.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            stream.WriteByte((byte)this.FCCTest);
        }
    }
}
