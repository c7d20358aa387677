/*
 * Sends the IR force-tamper request 0x66, which has no body, and returns the endpoint's single
 * status byte as a SetResponse.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class ForceTamperCommand
    {
        const byte SetForceTamperCommand = 0x66; // 102

        private IRawCommunications comLayer;

        public ForceTamperCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse ForceTamper()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetForceTamperCommand; 
            request.GetRequestStream();

            IResponse response = request.GetResponse();

            // A reply with any other message type throws ApplicationException rather than
            // returning a status.
            if (response.MessageType != SetForceTamperCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x66");
            }

            Stream body = response.GetResponseStream();

            // On an empty body ReadByte returns -1, which is cast unchanged.
            int rawStatus = body.ReadByte();

            return (SetResponse)rawStatus;
        }
    }
}
