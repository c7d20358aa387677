/*
 * Reads and writes a device's clock over the infrared link. Each call builds a request with its
 * own message type, sends it, and throws if the reply carries a different type. The time travels
 * as a 32-bit little-endian count of seconds, and METime converts between that count and DateTime.
 */
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class CurrentTimeCommand
    {
        const int GetCurrentTimeCommand = 0x03, SetCurrentTimeCommand = 0x04;

        IRawCommunications comLayer;

        public CurrentTimeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public DateTime Get()
        {

            // The get request carries no payload, since only the message type is needed.
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetCurrentTimeCommand };

            var response = request.GetResponse();

            if (response.MessageType != GetCurrentTimeCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x03");
            }

            var responseStream = response.GetResponseStream();

            var secs = responseStream.ReadLittleEndianUInt32();


            // The reply holds 4 bytes of seconds, which are converted back to a DateTime.
            return METime.SecondsToMETime(secs);
        }

        public SetResponse Set(DateTime time)
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = SetCurrentTimeCommand };
            var requestStream = request.GetRequestStream();
            requestStream.WriteLittleEndian(METime.ConvertTimeToSecondsPastMEEpoch(time));
            var response = request.GetResponse();
            if (response.MessageType != SetCurrentTimeCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x04");
            }

            // A single status byte in the reply is mapped onto SetResponse.
            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
