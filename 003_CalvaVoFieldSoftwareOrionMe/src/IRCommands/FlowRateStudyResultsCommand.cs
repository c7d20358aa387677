/*
 * Fetches flow rate study results with command 0x55 and an empty body. It checks the reply's
 * message type and builds FlowRateResults from the reply stream.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class FlowRateStudyResultsCommand
    {
        const byte GetFlowRateStudy = 0x55;

        IRawCommunications comLayer;

        public FlowRateStudyResultsCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public FlowRateResults Get()
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetFlowRateStudy }; 
            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetFlowRateStudy)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetFlowRateStudy.ToString("X2"));

            Stream s = rrs.GetResponseStream();

            // Parsing starts at the first body byte, and the FlowRateResults constructor decides
            // how much of the body it consumes.
            FlowRateResults data = new FlowRateResults(s);

            return data;
        }

    }
}
