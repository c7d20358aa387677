/*
 * Wraps a framing packet whose payload is parsed into FlowRateResults, which either works out its
 * own start time or takes one passed in. CreateDual turns one raw packet into two parsed packets
 * built from the same payload.
 */
using System.Collections.Generic;
using System;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class FlowRateResultsReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public FlowRateResultsReceivedPacket(MeTransceiverFramingPacket framingPacket)
            : base(framingPacket)
        {
            FlowRateResults = new FlowRateResults(framingPacket.Payload);
        }

        public FlowRateResultsReceivedPacket(MeTransceiverFramingPacket framingPacket, DateTime startTime)
            : base(framingPacket)
        {
            FlowRateResults = new FlowRateResults(framingPacket.Payload, startTime);
        }

        /// <summary>
        /// Returns a list of exactly two. The primary comes first, adjusted with true; the second
        /// is built with the primary's StartTime and adjusted with false.
        /// </summary>
        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeTransceiverFramingPacket rawPacket)
        {
            List<ParsedTransceiverReceivedPacket> returnValue = new List<ParsedTransceiverReceivedPacket>();

            var primary = new FlowRateResultsReceivedPacket(rawPacket);
            returnValue.Add(primary.AdujstSerialNumber(true));
            //Pass the start time of the first points so the second set does not have to calculate it on its own.
            returnValue.Add(new FlowRateResultsReceivedPacket(rawPacket, primary.FlowRateResults.StartTime).AdujstSerialNumber(false));
            return returnValue;
        }

        public FlowRateResults FlowRateResults { get; private set; }
    }
}
