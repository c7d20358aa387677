/*
 * Requests the firmware version with command 0x01 and an empty body. It checks the reply's message
 * type and lets FirmwareVersion parse the reply stream.
 */
using System;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class FirmwareVersionCommand
    {
        const byte GetFirmwareVersionCommand = 0x01;

        IRawCommunications comLayer;

        public FirmwareVersionCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public FirmwareVersion Get()
        {
            // No body is written, so the request stream is never fetched.
            IResponse rrs = new OrionMeIRRequest(comLayer) { MessageType = GetFirmwareVersionCommand }.GetResponse();
        
            //verify
            if (rrs.MessageType != GetFirmwareVersionCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetFirmwareVersionCommand.ToString("X2"));

            return new FirmwareVersion(rrs.GetResponseStream());
        }

    }
}
