/*
 * Sends one CE request over IR and returns its reply. A caller sets MessageType and writes the
 * body into the stream from GetRequestStream. GetResponse then frames type and body behind header
 * 0x87 and a two-byte CRC, and writes the frame and reads the reply while holding the com layer's
 * lock. The short constructor uses a fixed-length reader given 0x78 and the reply length.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class OrionCeIRRequest : IRequest
    {
        private const byte RequestHeader = 135; // (0x87)
        private const byte ResponseHeader = 120; // (0x78) 

        private readonly IRawCommunications comLayer;
        private readonly MemoryStream requestStream;
        private IResponseReader responseReader;

        public OrionCeIRRequest(IRawCommunications comLayer, int responseLength) : this(comLayer, new OrionCeIRResponseReader(comLayer, ResponseHeader, responseLength))
        { }

        public OrionCeIRRequest(IRawCommunications comLayer, IResponseReader responseReader)
        {
            this.comLayer = comLayer;
            this.responseReader = responseReader;
            this.requestStream = new MemoryStream();
        }

        public virtual byte[] BuildPacket()
        {
            MemoryStream commandStream = new MemoryStream();
            commandStream.WriteByte(this.MessageType);
            IOExtensions.CopyTo(this.requestStream, commandStream);

            byte[] rawCommand = commandStream.ToArray();
            // The frame adds three bytes for the header and the CRC: a type byte plus a 2-byte
            // body gives a 6-byte frame.
            byte[] encapsulatedFrame = new byte[rawCommand.Length + 3];

            CRC16 crc = new CRC16(0x3D65, 0x0, 0xFFFF);
            byte[] crcValue = crc.ComputeHash(rawCommand);

            // Fill in the message frame header
            encapsulatedFrame[0] = RequestHeader;
            // The CRC covers only the type and body, and its two bytes are placed in the reverse
            // of the order ComputeHash returns them.
            encapsulatedFrame[1] = crcValue[1];
            encapsulatedFrame[2] = crcValue[0];

            // Copy the existing raw message to the encapsulated frame
            Array.Copy(rawCommand, 0, encapsulatedFrame, 3, rawCommand.Length);
            return encapsulatedFrame;
        }

        #region IRequest Members

        public byte MessageType { get; set; }
        public Stream GetRequestStream()
        {
            return this.requestStream;
        }

        public IResponse GetResponse()
        {
            byte[] requestBuffer = BuildPacket();

            // Write and read share one lock, so no other user of that lock can write between this
            // request and its reply.
            lock (this.comLayer.Locker)
            {
                this.comLayer.Write(requestBuffer);

                var rawPacket = this.responseReader.ReadResponse();

                IResponse response = new OrionCeIRResponse(rawPacket, this.MessageType);
                return response;
            }
        }

        #endregion
    }
}
