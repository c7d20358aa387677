/*
 * Reads the mobile sleep time from the endpoint over IR. Message 0x5B goes out with an empty body,
 * and once the reply's message type matches, its body is read as a 4-byte little-endian unsigned
 * value.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class MobileTimeSleepCommand
    {
        const byte GetMobileTimeSleepCommand = 0x5B; // 91

        private IRawCommunications comLayer;

        public MobileTimeSleepCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public UInt32 Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetMobileTimeSleepCommand;

            request.GetRequestStream();
                     
            IResponse response = request.GetResponse();

            if (response.MessageType != GetMobileTimeSleepCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x5b");
            }

            Stream body = response.GetResponseStream();
            // Only the first four body bytes are used; any further bytes are ignored.
            return body.ReadLittleEndianUInt32();
        }
    }
}
