/*
 * Fetches one communication test record from the endpoint over IR. Message 0xF2 carries the record
 * index as a 2-byte little-endian value. Once the message type matches, the reply body goes to
 * CommunicationTestData to be parsed.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class CommunicationTestDataCommand
    {
        const byte GetCommunicationTestDataCommand = 0xF2;

        private IRawCommunications comLayer;

        public CommunicationTestDataCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public CommunicationTestData Get(UInt16 index)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetCommunicationTestDataCommand;

            Stream requestStream = request.GetRequestStream();
            requestStream.WriteLittleEndian(index);
            
            IResponse response = request.GetResponse();

            // A reply with any other message type throws here, before any of the body is parsed.
            if (response.MessageType != GetCommunicationTestDataCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0xf2");
            }

            Stream body = response.GetResponseStream();
            CommunicationTestData result = new CommunicationTestData(body);

            return result;
        }
    }
}
