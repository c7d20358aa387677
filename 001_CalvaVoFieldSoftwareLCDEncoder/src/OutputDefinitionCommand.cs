/*
 * Reads and programs the output definition, accepting only the expected reply type for each
 * direction.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class OutputDefinitionCommand
    {
        private IRawCommunications comLayer;

        public OutputDefinitionCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        #region Commands
        /// <summary>
        /// Request 0x16 must be answered by type 0x06. Any other type throws ApplicationException
        /// before parsing.
        /// </summary>
        public OutputDefinition Get()
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x16;
            var response = request.GetResponse();
            if (response.MessageType != 0x06)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x06");
            }

            return new OutputDefinition(response.GetResponseStream());
        }

        /// <summary>
        /// Programs with type 0x06 and the serialized record. A 0x00 reply is required, and its
        /// first byte is returned as the ProgramResponse.
        /// </summary>
        public ProgramResponse Set(OutputDefinition data)
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x06;
            var stream = request.GetRequestStream();
            data.WriteTo(stream);
            var response = request.GetResponse();
            if (response.MessageType != 0x00)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x00");
            }

            return (ProgramResponse)response.GetResponseStream().ReadByte();
        }
        #endregion
    }
}
