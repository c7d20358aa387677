/*
 * Gets and sets the device's operating mode over IR. Get sends 0x1B with an empty body and casts
 * the first reply byte to OperatingMode. Set writes the mode as one byte under 0x1C and returns
 * the first reply byte as the set result. If the reply's message type differs from the request,
 * ApplicationException is thrown.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class OperatingModeCommand
    {
        /// <summary>
        /// Kept as int; the values fit the byte message type of the request, and each compares as
        /// int against the reply.
        /// </summary>
        const int GetOperatingModeCommand = 0x1B;
        const int SetOperatingModeCommand = 0x1C;

        IRawCommunications comLayer;

        public OperatingModeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public OperatingMode Get()
        {
            IResponse rrs = new OrionMeIRRequest(comLayer) { MessageType = GetOperatingModeCommand }.GetResponse();

            //verify
            if (rrs.MessageType != GetOperatingModeCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetOperatingModeCommand.ToString("X2"));

            // There is no range check, so any reply byte becomes an OperatingMode value, including
            // values with no named member and the -1 that an empty body gives.
            return (OperatingMode)rrs.GetResponseStream().ReadByte();
        }

        public SetResponse Set(OperatingMode mode)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = SetOperatingModeCommand };
            Stream s = rr.GetRequestStream();
            // The mode is sent as its value cast to a single byte.
            s.WriteByte((byte)mode);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != SetOperatingModeCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetOperatingModeCommand.ToString("X2"));

            return (SetResponse)rrs.GetResponseStream().ReadByte();
        }
    }
}
