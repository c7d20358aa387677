/*
 * Sends IR message 0x84 with a two-byte payload, a zero byte then the requested seconds, and
 * returns the first reply byte cast to SetResponse. A reply carrying any other message type raises
 * ApplicationException before its payload is read, so a caller sees either a matching result or an
 * exception.
 */
namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    using System;
    using System.IO;

    using Communications;

    public class LowPowerTestCommand
    {
        private const byte SetLowPowerTestCommand = 0x84;

        private IRawCommunications comLayer;

        public LowPowerTestCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Set(byte seconds)
        {
            var request = new OrionMeIRRequest(this.comLayer)
            {
                MessageType = SetLowPowerTestCommand
            };

            var requestStream = request.GetRequestStream();
            requestStream.WriteByte(0);
            requestStream.WriteByte(seconds);

            var response = request.GetResponse();

            if (response.MessageType != SetLowPowerTestCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x84");
            }

            Stream stream = response.GetResponseStream();

            int result = stream.ReadByte();

            return (SetResponse)result;
        }
    }
}
