/*
 * Fetches the live sensor levels. Only a read is offered; there is no matching write.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class SensorLevelCommand
    {
        private IRawCommunications comLayer;

        public SensorLevelCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        #region Commands
        /// <summary>
        /// Request 0x18 must be answered with type 0x08, whose body fills the six sensor fields.
        /// Any other type throws ApplicationException carrying the expected type in its message.
        /// </summary>
        public SensorLevels Get()
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x18;
            var response = request.GetResponse();
            if (response.MessageType != 0x08)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x08");
            }

            return new SensorLevels(response.GetResponseStream());
        }
    #endregion
    }
}
