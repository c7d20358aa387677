/*
 * Reads and writes the device's volatile RF configuration registers as RfConfigRegisters. Get
 * sends message type 35 with an empty body and parses the reply. Set sends 36 with the registers
 * written by writeToStream and returns the first reply byte as a SetResponse. Replies with another
 * message type throw an ApplicationException.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RFVolatileConfigRegistersCommand
    {
        /// <summary>
        /// 35 and 36 decimal are 0x23 and 0x24, the values named in the mismatch messages.
        /// </summary>
        private const byte GetRFVolatileConfigRegistersCommand = 35;
        private const byte SetRFVolatileConfigRegistersCommand = 36;
        private IRawCommunications comLayer;

        /// <summary>
        /// Leaves comLayer null, so any Get or Set on an instance made this way hands null to
        /// OrionMeIRRequest.
        /// </summary>
        public RFVolatileConfigRegistersCommand()
        {
        }

        public RFVolatileConfigRegistersCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public RfConfigRegisters Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetRFVolatileConfigRegistersCommand;
            request.GetRequestStream();

            var response = request.GetResponse();
            if (response.MessageType != GetRFVolatileConfigRegistersCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x23");
            }

            Stream responseStream = response.GetResponseStream();
            RfConfigRegisters rfConfReg = new RfConfigRegisters(responseStream);
            return rfConfReg;
        }

        public SetResponse Set(RfConfigRegisters rfConfReg)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetRFVolatileConfigRegistersCommand;

            Stream body = request.GetRequestStream();
            rfConfReg.writeToStream(body);

            var response = request.GetResponse();
            if (response.MessageType != SetRFVolatileConfigRegistersCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x24");
            }

            Stream responseStream = response.GetResponseStream();
            // An empty reply makes ReadByte return -1, which is cast as is.
            int result = responseStream.ReadByte();
            return (SetResponse)result;
        }
    }
}
