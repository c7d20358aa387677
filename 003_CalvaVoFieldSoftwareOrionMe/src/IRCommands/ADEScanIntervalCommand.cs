/*
 * Reads and writes a 16-bit interval over the IR link. Each call builds a new request on the
 * shared communications layer, sets the message type, and accepts the reply only if it echoes that
 * type, throwing ApplicationException otherwise. Get decodes the reply as a little-endian ushort;
 * Set sends the value little-endian and returns the reply's first byte as a SetResponse.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class ADEScanIntervalCommand
    {
        private const byte GetADEScanInterval = 0x0b;
        private const byte SetADEScanInterval = 0x0c;
        private IRawCommunications comLayer;

        public ADEScanIntervalCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public ushort Get()
        {
            OrionMeIRRequest callData = new OrionMeIRRequest(comLayer);
            callData.MessageType = GetADEScanInterval;
            IResponse getResponse = callData.GetResponse();
            if (getResponse.MessageType != GetADEScanInterval)
            {
                throw new ApplicationException("Response message type mismatch expected 0x0b");
            }
            System.IO.Stream responseStream = getResponse.GetResponseStream();
            // Low byte first: reply bytes 0x2C 0x01 give 300.
            return responseStream.ReadLittleEndianUInt16();
        }

        public SetResponse Set(ushort interval)
        {
            OrionMeIRRequest callData = new OrionMeIRRequest(comLayer);
            callData.MessageType = SetADEScanInterval;
            System.IO.Stream request = callData.GetRequestStream();
            request.WriteLittleEndian(interval);
            IResponse getResponse = callData.GetResponse();
            if (getResponse.MessageType != SetADEScanInterval)
            {
                throw new ApplicationException("Response message type mismatch expected 0x0c");
            }
            System.IO.Stream responseStream = getResponse.GetResponseStream();
            // ReadByte gives -1 on an empty reply, and that value is cast to SetResponse as it
            // stands.
            int setResponse = responseStream.ReadByte();
            return (SetResponse)setResponse;
        }
    }
}
