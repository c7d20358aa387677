/*
 * Holds a flow-rate summary read from a stream. The stream-only constructor first reads a 32-bit
 * little-endian seconds count and adds it to METime.MEStartDateTime as the start time. Both
 * constructors then read intervals, minimum, maximum and total, in that order.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class FlowRateResults
    {
        public FlowRateResults() { }
        public FlowRateResults(Stream stream)
            : this(stream, METime.MEStartDateTime.AddSeconds(stream.ReadLittleEndianUInt32()))
        {

        }

        public FlowRateResults(Stream stream, DateTime startTime)
        {
            this.StartTime = startTime;
            this.Intervals = stream.ReadLittleEndianUInt16();
            this.MinimumRead = stream.ReadLittleEndianUInt16();
            this.MaximumRead = stream.ReadLittleEndianUInt16();
            this.TotalRead = stream.ReadLittleEndianUInt32();
        }

        public ushort Intervals { get; set; }
        public ushort MaximumRead { get; set; }
        public ushort MinimumRead { get; set; }
        public DateTime StartTime { get; set; }
        public uint TotalRead { get; set; }
    }
}
