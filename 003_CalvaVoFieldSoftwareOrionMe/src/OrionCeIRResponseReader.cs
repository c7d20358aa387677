/*
 * Pulls one fixed-length response off the raw communications layer. It discards bytes until it
 * sees the expected header byte, then collects exactly payloadLength bytes after it and returns
 * them without the header. Running out of input at either stage throws an ApplicationException.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class OrionCeIRResponseReader : IResponseReader
    {
        private readonly CalvaVo.FieldSoftware.Communications.IRawCommunications comLayer;
        private readonly byte responseHeader;
        private readonly int payloadLength;

        public OrionCeIRResponseReader(CalvaVo.FieldSoftware.Communications.IRawCommunications comLayer, byte responseHeader, int payloadLength)
        {
            this.comLayer = comLayer;
            this.responseHeader = responseHeader;
            this.payloadLength = payloadLength;
        }

        #region IResponseReader Members

        public byte[] ReadResponse()
        {
            int data;
		    // Bytes before the header are skipped and the header itself is not kept; a -1 from
		    // ReadByte ends the search with an exception.
		    do
		    {
		        data = comLayer.ReadByte();
                if (data == -1)
                {
                    throw new ApplicationException("Serial port stream ended before a start byte was recieved.");
                }
            }
		    while (data != responseHeader);

            // With a payloadLength of 0, the loop below never runs and an empty array is returned
            // right after the header.
            byte[] payload = new byte[payloadLength];
            int payloadReadCount = 0;
            // Keeps reading until exactly payloadLength bytes are collected, because one Read may
            // return fewer; a read of nothing means the stream has ended.
            while (payloadReadCount != payloadLength)
            {
                int currentReadCount = comLayer.Read(payload, payloadReadCount, payloadLength - payloadReadCount);
                if (currentReadCount > 0)
                {
                    payloadReadCount += currentReadCount;
                }
                else
                {
                    throw new ApplicationException("Serial port stream ended before the whole response was received.");
                }
            }
            return payload;
        }

        #endregion
    }
}
