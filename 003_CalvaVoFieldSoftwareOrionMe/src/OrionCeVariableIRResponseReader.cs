/*
 * Reads one variable-length CE reply from the raw link. Bytes are dropped until the expected
 * header byte arrives; then two CRC bytes, a length byte and that many body bytes are read. The
 * result holds CRC, CRC, length and body without the header. An ApplicationException is thrown if
 * the stream ends before the header, the length or the full body.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class OrionCeVariableIRResponseReader : IResponseReader
    {
        private readonly IRawCommunications comLayer;
        private readonly byte responseHeader;

        public OrionCeVariableIRResponseReader(IRawCommunications comLayer, byte responseHeader)
        {
            this.comLayer = comLayer;
            this.responseHeader = responseHeader;
        }

        public byte[] ReadResponse()
        {
            int receivedValue;
            do
            {
                receivedValue = this.comLayer.ReadByte();
                if (receivedValue == -1) //reached the end of the stream before a start character
                {
                    throw new ApplicationException("Serial port stream ended before a start byte was recieved.");
                }
            } while (receivedValue != this.responseHeader);

            // The CRC bytes are not checked for -1, so an end of stream there turns into 0xFF.
            byte crcB = (byte)this.comLayer.ReadByte();
            byte crcA = (byte)this.comLayer.ReadByte();
            int responseLength = this.comLayer.ReadByte();
            if (responseLength == -1)
            {
                throw new ApplicationException("Serial port stream ended before the response length was received.");
            }
            // For example, a length byte of 5 gives an 8-byte array with the body at offsets 3 to
            // 7.
            int totalResponseLength = responseLength + 3;

            byte[] finalResponse = new byte[totalResponseLength];
            finalResponse[0] = crcB;
            finalResponse[1] = crcA;
            finalResponse[2] = (byte)responseLength;

            int totalReceived = 0;
            // Loops until the whole body has arrived. A zero-byte read means the stream has ended.
            while (totalReceived != responseLength)
            {
                // Read may return fewer bytes than asked, so the offset and the remaining count
                // advance on each pass; a length of 0 skips the loop.
                int bytesReceived = this.comLayer.Read(finalResponse, totalReceived + 3, responseLength - totalReceived);
                if (bytesReceived > 0)
                {
                    totalReceived += bytesReceived;
                }
                else
                {
                    throw new ApplicationException("Serial port stream ended before the whole response was received.");
                }
            }

            return finalResponse;
        }
    }
}
