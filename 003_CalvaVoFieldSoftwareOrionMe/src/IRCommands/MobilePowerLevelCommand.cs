/*
 * Gets and sets a single power-level byte over IR. Get sends 0x15 with an empty body and returns
 * the first reply byte. Set sends 0x16 with the byte as the whole body and returns the first reply
 * byte as the set result. Each throws if the reply does not echo the command it sent.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class MobilePowerLevelCommand
    {
        const byte GetMobilePowerLevelCommand = 0x15;
        const byte SetMobilePowerLevelCommand = 0x16;

        IRawCommunications comLayer;

        public MobilePowerLevelCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte Get()
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetMobilePowerLevelCommand };  
            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetMobilePowerLevelCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetMobilePowerLevelCommand.ToString("X2"));

            Stream s = rrs.GetResponseStream();

            // An empty reply body gives -1 from ReadByte, and the cast turns that into 0xFF.
            return (byte)s.ReadByte();
        }

        public SetResponse Set(byte PowerByte)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = SetMobilePowerLevelCommand };
            Stream s = rr.GetRequestStream();
            // The value is not range-checked, so any byte from 0x00 to 0xFF is sent as given.
            s.WriteByte(PowerByte);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != SetMobilePowerLevelCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetMobilePowerLevelCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            int result = s.ReadByte();

            return (SetResponse)result;
        }
    }
}
