/*
 * Reads and sets a one-byte power level over the IR link, using message types 0x17 and 0x18. Both
 * methods build a fresh request, check that the reply echoes the sent type and throw
 * ApplicationException on a mismatch. Set writes the single byte into the request stream and
 * returns the reply's first byte as a SetResponse.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class FixedPowerLevelCommand
    {
        const byte GetFixedPowerLevelCommand = 0x17;
        const byte SetFixedPowerLevelCommand = 0x18;

        private IRawCommunications comLayer;

        public FixedPowerLevelCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public Byte Get()
        {
            OrionMeIRRequest callData = new OrionMeIRRequest(comLayer);
            callData.MessageType = GetFixedPowerLevelCommand;
            // The request stream is opened but nothing is written to it, so the Get request body
            // stays empty.
            callData.GetRequestStream();
            IResponse getResponse = callData.GetResponse();
            if (getResponse.MessageType != GetFixedPowerLevelCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x17");
            }
            System.IO.Stream responseStream = getResponse.GetResponseStream();
            // An empty reply gives -1 from ReadByte, which the cast turns into 255, the same as a
            // real level of 255.
            return (byte)responseStream.ReadByte();
        }

        public SetResponse Set(byte PowerByte)
        {
            OrionMeIRRequest callData = new OrionMeIRRequest(comLayer);
            callData.MessageType = SetFixedPowerLevelCommand;
            System.IO.Stream request = callData.GetRequestStream();
            request.WriteByte(PowerByte);
            IResponse getResponse = callData.GetResponse();
            if (getResponse.MessageType != SetFixedPowerLevelCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x18");
            }
            System.IO.Stream responseStream = getResponse.GetResponseStream();
            int setResponse = responseStream.ReadByte();
            return (SetResponse)setResponse;
        }

    }
}
