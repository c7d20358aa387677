/*
 * Runs a receive test over IR. Set sends the test parameters as message 0x82 and returns the
 * endpoint's answer as a SetResponse, throwing if the reply type differs. GetAsyncReply follows
 * Set: it reads a later, unsolicited reply through an IRResponseReader given 0x4B and parses its
 * body into RSSI and link quality.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class ReceiveTestCommand
    {
        private const byte SetReceiveTestCommand = 0x82;
        private IRawCommunications comLayer;

        public ReceiveTestCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Set(ReceiveTestData data)
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetReceiveTestCommand;

            var requestStream = request.GetRequestStream();
            data.WriteTo(requestStream);

            IResponse response = request.GetResponse();
            if (response.MessageType != SetReceiveTestCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetReceiveTestCommand.ToString("X2", System.Globalization.CultureInfo.InvariantCulture));

            var responseStream = response.GetResponseStream();
            int setResponse = responseStream.ReadByte();
            return (SetResponse)setResponse;
        }

        public ReceiveTestAsyncMessage GetAsyncReply()
        {
            // The endpoint sends this reply on its own once the test ends; nothing is requested.
            var responseStream = new IRResponse(new IRResponseReader(comLayer, 0x4B).ReadResponse()).GetResponseStream();

            var asyncMessage = new ReceiveTestAsyncMessage(responseStream);
            return asyncMessage;
        }
    }
}
