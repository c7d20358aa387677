/*
 * Sends command 0x54 with an empty body and, once the reply's message type is checked, returns the
 * first reply byte as the set result. The study's results are fetched separately with command 0x55
 * through FlowRateStudyResultsCommand.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class StartFlowRateStudyCommand
    {
        const byte StartFlowRateStudy = 0x54;

        IRawCommunications comLayer;

        public StartFlowRateStudyCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Although it is named Get, this method sends the start command and reads back only a
        /// status byte.
        /// </summary>
        public SetResponse Get()
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = StartFlowRateStudy }; 
            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != StartFlowRateStudy)
                throw new ApplicationException("Response message type mismatch expected 0x" + StartFlowRateStudy.ToString("X2"));

            Stream s = rrs.GetResponseStream();

            return (SetResponse)s.ReadByte();
        }
    }
}
