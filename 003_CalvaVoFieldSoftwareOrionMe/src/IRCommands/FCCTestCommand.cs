/*
 * Sends FCC test data to an endpoint over IR as message 0x86 and returns the endpoint's answer.
 * The data is written as the request body. The reply must carry the same message type or an
 * ApplicationException is thrown, and its first body byte is cast to SetResponse.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class FCCTestCommand
    {
        private const byte SetFCCTestCommand = 0x86;
        private IRawCommunications comLayer;

        public FCCTestCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Set(FCCTestData data)
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetFCCTestCommand;

            var requestStream = request.GetRequestStream();
            data.WriteTo(requestStream);

            IResponse response = request.GetResponse();
            if (response.MessageType != SetFCCTestCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetFCCTestCommand.ToString("X2", System.Globalization.CultureInfo.InvariantCulture));

            var responseStream = response.GetResponseStream();
            int setResponse = responseStream.ReadByte();
            return (SetResponse)setResponse;
        }
    }
}
