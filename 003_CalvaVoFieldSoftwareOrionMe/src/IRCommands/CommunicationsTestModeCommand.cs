/*
 * Starts communications test mode over IR. It sends command 0xF0 with the supplied settings
 * serialized as the request body. It then checks that the reply echoes the same message type and
 * returns the first reply byte as the set result.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class CommunicationsTestModeCommand
    {
        const byte StartCommunicationsTestModeCommand = 0xF0;

        IRawCommunications comLayer;

        public CommunicationsTestModeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Start(CommunicationTestModeData data)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = StartCommunicationsTestModeCommand };
            Stream s = rr.GetRequestStream();
            
            // The body is written before GetResponse is called, the same order every command here
            // follows.
            data.WriteTo(s);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != StartCommunicationsTestModeCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + StartCommunicationsTestModeCommand.ToString("x2"));

            s = rrs.GetResponseStream();

            // An empty reply body makes ReadByte return -1, and that value is cast unchanged.
            int result = s.ReadByte();

            return (SetResponse)result;
        }
    }
}
