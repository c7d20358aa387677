using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// A reply as the response reader returns it: the message type followed by the payload.
    /// </summary>
    public class IRResponse : IResponse
    {
        private readonly byte[] raw;

        public IRResponse(byte[] raw)
        {
            this.raw = raw;
        }

        public byte MessageType
        {
            get { return raw[0]; }
        }

        public Stream GetResponseStream()
        {
            return new MemoryStream(raw, 1, raw.Length - 1, false);
        }
    }
}
