/*
 * Reads and writes the RF PA table over IR. Get sends 0x27 with an empty body and builds
 * RFPATableData from the reply stream. Set serializes the table under 0x28 through writeToStream
 * and returns the first reply byte as the set result. Both check the reply's message type before
 * reading the body.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RFPATableCommand
    {
        const byte GetRFPATableCommand = 0x27;
        const byte SetRFPATableCommand = 0x28;

        IRawCommunications comLayer;

        /// <summary>
        /// This constructor leaves comLayer null, so only the other constructor supplies a
        /// communication layer to the requests.
        /// </summary>
        public RFPATableCommand() { }

        public RFPATableCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public RFPATableData Get()
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetRFPATableCommand };
            Stream s = rr.GetRequestStream();
            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetRFPATableCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetRFPATableCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            // Parsing starts at the first reply body byte, and RFPATableData consumes the body
            // from there.
            RFPATableData data = new RFPATableData(s);
            
            return data;
        }

        /// <summary>
        /// Writes back the same six-byte table that Get returns.
        /// </summary>
        public SetResponse Set(RFPATableData rfPATable)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = SetRFPATableCommand };
            Stream s = rr.GetRequestStream();
            rfPATable.writeToStream(s);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != SetRFPATableCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetRFPATableCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            int result = s.ReadByte(); 

            return (SetResponse)result;
        }
    }
}
