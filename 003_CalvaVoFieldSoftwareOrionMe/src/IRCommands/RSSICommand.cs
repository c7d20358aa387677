/*
 * Requests RSSI and link data with command 0x87 and an empty body. It checks the reply's message
 * type and has RSSIandLinkData parse the reply stream from its first byte.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RSSICommand
    {
        const byte GetRSSICommand = 0x87;

        IRawCommunications comLayer;

        public RSSICommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public RSSIandLinkData Get()
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetRSSICommand };

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetRSSICommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetRSSICommand.ToString("X2"));

            Stream s = rrs.GetResponseStream();

            // Which bytes are read and in what layout is decided by the RSSIandLinkData
            // constructor.
            RSSIandLinkData data = new RSSIandLinkData(s);

            return data;
        }
    }
}
