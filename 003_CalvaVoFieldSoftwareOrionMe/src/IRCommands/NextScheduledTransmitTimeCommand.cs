/*
 * Queries the next scheduled transmit time over the IR link with message type 0x57 and returns it
 * as an unsigned 32-bit value; only a Get is provided, and a reply of any other type raises
 * ApplicationException.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class NextScheduledTRansmitTimeCommand
    {
        private const byte GetNextScheduledTRansmitTime = 0x57;

        private IRawCommunications comLayer;

        public NextScheduledTRansmitTimeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public UInt32 Get()
        {
            OrionMeIRRequest callData = new OrionMeIRRequest(comLayer);
            callData.MessageType = GetNextScheduledTRansmitTime;
            IResponse getResponse = callData.GetResponse();
            if (getResponse.MessageType != GetNextScheduledTRansmitTime)
            {
                throw new ApplicationException("Response message type mismatch expected 0x57");
            }
            System.IO.Stream responseStream = getResponse.GetResponseStream();
            // Little-endian: bytes 0x10 0x0E 0x00 0x00 give 3600.
            return responseStream.ReadLittleEndianUInt32();
        }
    }
}
