using System;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// Reads one infrared reply: skips bytes up to the response header, then reads the length,
    /// the message type, the payload and the checksum.
    /// </summary>
    public class IRResponseReader : IResponseReader
    {
        private readonly IRawCommunications communications;
        private readonly byte responseHeader;

        public IRResponseReader(IRawCommunications communications, byte responseHeader)
        {
            this.communications = communications;
            this.responseHeader = responseHeader;
        }

        /// <summary>
        /// Returns the message type followed by the payload; a bad checksum throws
        /// ApplicationException and a silent link TimeoutException.
        /// </summary>
        public byte[] ReadResponse()
        {
            int data;
            do
            {
                data = communications.ReadByte();
                if (data == -1)
                {
                    throw new ApplicationException("The link ended before a reply was received.");
                }
            }
            while (data != responseHeader);

            var checksum = new RollingChecksumStream();
            var length = Read(2, checksum);
            var message = Read(length[0] | (length[1] << 8), checksum);
            if (Read(1, null)[0] != checksum.CheckSum)
            {
                throw new ApplicationException("The reply's checksum does not match.");
            }

            return message;
        }

        private byte[] Read(int count, RollingChecksumStream checksum)
        {
            var buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = communications.Read(buffer, offset, count - offset);
                if (read <= 0)
                {
                    throw new ApplicationException("The link ended before the reply was complete.");
                }

                offset += read;
            }

            if (checksum != null)
            {
                checksum.Write(buffer, 0, count);
            }

            return buffer;
        }
    }
}
