/*
 * Sends message type 0x80 with a TransmitModeData body and checks that the reply echoes 0x80. It
 * returns the reply's first byte as a SetResponse.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class TransmissionTestCommand
    {
        private const byte SetTransmissionTestCommand = 0x80;
        private IRawCommunications comLayer;

        public TransmissionTestCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Set(TransmitModeData data)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetTransmissionTestCommand;
            Stream body = request.GetRequestStream();
            // Transmit Mode struct.
            data.WriteTo(body);

            var response = request.GetResponse();
            if (response.MessageType != SetTransmissionTestCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x80");
            }

            Stream responseStream = response.GetResponseStream();
            int result = responseStream.ReadByte();
            // If the reply is empty, ReadByte returns -1 and that value is cast to SetResponse as
            // is.
            return (SetResponse)result;
        }
    }
}
