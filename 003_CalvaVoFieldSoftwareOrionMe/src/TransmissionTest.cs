/*
 * Describes a transmitter test (test kind, channel, timeout and power level) and writes it as a
 * request body. The body is one byte for the test, one for the channel, the timeout as a
 * little-endian ushort, then one byte for the power level.
 */
using System.IO;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class TransmissionTest
    {
        public TransmissionTest()
        {
        }

        /// <summary>
        /// Stores the values as given, with no range checks.
        /// </summary>
        public TransmissionTest(TXTest txTest, byte channel, ushort timeout, PowerLevel powerLevel)
        {
            this.txTest = txTest;
            this.channel = channel;
            this.timeout = timeout;
            this.powerLevel = powerLevel;
        }

        public void WriteToStream(Stream stream)
        {
            stream.WriteByte((byte)txTest);
            stream.WriteByte(channel);
            stream.WriteLittleEndian(timeout);
            stream.WriteByte((byte)powerLevel);
        }

        /// <summary>
        /// Sent as one byte by WriteToStream, counting from 0: ContinuousCarrier is 0 and
        /// GatewayOverload is 5.
        /// </summary>
        public enum TXTest : int
        {
            ContinuousCarrier ,  
            ContinuousSpaceTX ,
            ContinuousMarkTX ,
            ContinuousModulated ,
            GatewayCommunicationsTest ,
            GatewayOverload ,
        }

        /// <summary>
        /// Also sent as one byte: Mobile is 0, Fixed is 1.
        /// </summary>
        public enum PowerLevel : int
        {
            Mobile,
            Fixed
        }

        private TXTest txTest;
        private byte channel;
        private ushort timeout;
        private PowerLevel powerLevel;

        public TXTest TransmitTest
        {
            get { return txTest; }
            set { txTest = value; }
        }

        public byte Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        public ushort Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public PowerLevel Powerlevel
        {
            get { return powerLevel; }
            set { powerLevel = value; }
        }
    }
}
