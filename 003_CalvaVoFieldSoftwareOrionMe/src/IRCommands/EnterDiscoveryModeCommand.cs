/*
 * Sends the discovery mode command 0x64 with an empty body. It checks that the reply carries the
 * same message type and returns the first reply byte as the set result.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class EnterDiscoveryModeCommand
    {
        const byte SetEnterDiscoveryModeCommand = 0x64;

        IRawCommunications comLayer;

        public EnterDiscoveryModeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Go()
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = SetEnterDiscoveryModeCommand };
            Stream s = rr.GetRequestStream();

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != SetEnterDiscoveryModeCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetEnterDiscoveryModeCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            // Only the first body byte is read, and any bytes after it are ignored.
            int result = s.ReadByte();

            return (SetResponse)result;
        }
    }
}
