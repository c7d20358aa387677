using CalvaVo.FieldSoftware.Communications;
using System.Linq;
using System.IO;


namespace CalvaVo.FieldSoftware.OrionMe
{
    /// <summary>
    /// This class defines the data to be sent from
    /// the OrionCE to a ME
    /// </summary>
    public class OrionCeIRResponse : IResponse
    {
        private byte[] payload;
        private byte messageType;

        /// <summary>
        /// The payload must hold at least two leading bytes; a shorter array makes
        /// GetResponseStream throw.
        /// </summary>
        public OrionCeIRResponse(byte[] payload, byte messageType)
        {
            this.payload = payload;
            this.messageType = messageType;
        }

        public Stream GetResponseStream()
        {
            // Skips the first two payload bytes and exposes the rest as a read-only stream.
            return new MemoryStream(payload, 2, payload.Length - 2, false);
        }

        public byte MessageType
        {
            get { return this.messageType; }
        }
    }
}
