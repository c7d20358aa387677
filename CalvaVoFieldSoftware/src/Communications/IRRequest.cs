using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// An infrared request. The frame is the request header, a little-endian two-byte length that
    /// counts the message type and the payload, the message type, the payload and a checksum byte;
    /// the reply comes back in the same frame under the response header.
    /// </summary>
    public class IRRequest : IRequest
    {
        private readonly IRawCommunications communications;
        private readonly byte requestHeader;
        private readonly byte responseHeader;
        private readonly MemoryStream requestStream = new MemoryStream();

        public IRRequest(IRawCommunications communications, byte requestHeader, byte responseHeader)
        {
            this.communications = communications;
            this.requestHeader = requestHeader;
            this.responseHeader = responseHeader;
        }

        public byte MessageType { get; set; }

        public Stream GetRequestStream()
        {
            return requestStream;
        }

        /// <summary>
        /// Sends the message type and whatever was written to the request stream, then waits for
        /// the reply; the link stays locked from the write to the end of the reply.
        /// </summary>
        public IResponse GetResponse()
        {
            var payload = requestStream.ToArray();
            // The checksum covers the length, the message type and the payload.
            var frame = new RollingChecksumStream();
            frame.WriteLittleEndian((ushort)(payload.Length + 1));
            frame.WriteByte(MessageType);
            frame.Write(payload, 0, payload.Length);
            frame.WriteCheckSum();
            var packet = new byte[frame.Length + 1];
            packet[0] = requestHeader;
            frame.ToArray().CopyTo(packet, 1);
            lock (communications.Locker)
            {
                communications.Write(packet);
                return new IRResponse(new IRResponseReader(communications, responseHeader).ReadResponse());
            }
        }
    }
}
