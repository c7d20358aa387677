/*
 * Reads and programs the meter configuration, checking each reply type before its body is used.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;


namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class MeterConfigurationCommand
    {
        private IRawCommunications comLayer;

        public MeterConfigurationCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        #region Commands
        /// <summary>
        /// Request 0x13 must be answered by type 0x03. Otherwise ApplicationException is thrown and
        /// nothing is parsed.
        /// </summary>
        public MeterConfiguration Get()
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x13;
            var response = request.GetResponse();
            if (response.MessageType != 0x03)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x03");
            }

            return new MeterConfiguration(response.GetResponseStream());
        }

        /// <summary>
        /// Programs with type 0x03, the type the read reply uses, and sends the serialized record.
        /// Reply type 0x00 is required, and its first byte becomes the ProgramResponse.
        /// </summary>
        public ProgramResponse Set(MeterConfiguration data)
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x03;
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
