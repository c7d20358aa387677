/*
 * Sends command 0x60 with an empty body. After checking the reply's message type, it returns the
 * first four reply bytes as a little-endian 32-bit value.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class ForceMeterReadCommand
    {
        const byte GetForceMeterReadCommand = 0x60;

        IRawCommunications comLayer;

        public ForceMeterReadCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public UInt32 Get()
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetForceMeterReadCommand };
            Stream s = rr.GetRequestStream();
            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetForceMeterReadCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetForceMeterReadCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            // Reply bytes 01 02 03 04 come back as 0x04030201.
            return s.ReadLittleEndianUInt32();
        }
    }
}
