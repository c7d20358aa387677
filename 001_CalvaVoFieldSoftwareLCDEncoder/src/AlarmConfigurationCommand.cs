/*
 * Reads and programs the alarm settings over the encoder link, with one request and one checked
 * reply per call.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class AlarmConfigurationCommand
    {
        private IRawCommunications comLayer;

        public AlarmConfigurationCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        #region Commands
        /// <summary>
        /// Sends type 0x15 without writing a body. The reply must come back as type 0x05, whose
        /// body is parsed as an AlarmConfiguration. Any other reply type throws
        /// ApplicationException.
        /// </summary>
        public AlarmConfiguration Get()
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x15;
            var response = request.GetResponse();
            if (response.MessageType != 0x05)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x05");
            }

            return new AlarmConfiguration(response.GetResponseStream());
        }

        /// <summary>
        /// Programs with type 0x05, carrying the serialized record as the body. The reply must be
        /// type 0x00, and its first byte is cast to ProgramResponse, so an unnamed code passes
        /// through as a bare number.
        /// </summary>
        public ProgramResponse Set(AlarmConfiguration data)
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x05;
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
