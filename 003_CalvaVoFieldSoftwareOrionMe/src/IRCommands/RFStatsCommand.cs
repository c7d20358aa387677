/*
 * Reads and writes RF statistics over IR, using message 0x1D to read and 0x1E to write. Get parses
 * the reply body into an RFStats; Set writes an RFStats as the request body and returns the first
 * reply byte as a SetResponse. Both throw if the reply's message type differs from the one sent.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RFStatsCommand
    {
        private const byte GetRFStatsCommand = 0x1D;
        private const byte SetRFStatsCommand = 0x1E;
        private IRawCommunications comLayer;

        public RFStatsCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public RFStats Get()
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetRFStatsCommand;

            request.GetRequestStream(); // We don't have anything to write to this stream, but for completeness it is obtained and left in place

            var response = request.GetResponse();
            if (response.MessageType != GetRFStatsCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetRFStatsCommand.ToString("x2", System.Globalization.CultureInfo.InvariantCulture));

            var responseStream = response.GetResponseStream();
            RFStats rfStats = new RFStats(responseStream);
            return rfStats;
        }

        public SetResponse Set(RFStats rfStats)
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetRFStatsCommand;
            var requestStream = request.GetRequestStream();
            rfStats.WriteToStream(requestStream);

            IResponse response = request.GetResponse();
            if (response.MessageType != SetRFStatsCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetRFStatsCommand.ToString("x2", System.Globalization.CultureInfo.InvariantCulture));

            var responseStream = response.GetResponseStream();
            int setResponse = responseStream.ReadByte();
            // An empty reply body gives -1, which is cast to SetResponse unchanged.
            return (SetResponse)setResponse;
        }
    }
}
