/*
 * Reads the six sensor levels by sending message type 0x18 and parsing a 0x08 reply into
 * SensorLevels. There is no Set, so these values can only be read. A reply of another type throws
 * ApplicationException.
 */
using System;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class SensorLevelCommand
    {
        private Communications.IRawCommunications comLayer;

        public SensorLevelCommand(Communications.IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SensorLevels Get()
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x18;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x08)
            {
                throw new ApplicationException("Response message type mismatch expected 0x08");
            }

            return new SensorLevels(response.GetResponseStream());
        }
    }

}
