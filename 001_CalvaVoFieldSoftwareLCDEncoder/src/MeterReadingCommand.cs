/*
 * Reads and programs the meter reading registers, using one request and one checked reply per
 * call.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class MeterReadingCommand
    {
        private IRawCommunications communication;

        public MeterReadingCommand(IRawCommunications communication)
        {
            this.communication = communication;
        }

        #region Commands
        /// <summary>
        /// Request 0x11 must be answered by type 0x01. The body is then decoded into the forward
        /// and reverse readings.
        /// </summary>
        public MeterReading Get()
        {
            var request = new LCDRequest(communication);
            request.MessageType = 0x11;
            var response = request.GetResponse();
            if (response.MessageType != 0x01)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x01");
            }

            return new MeterReading(response.GetResponseStream());
        }

        /// <summary>
        /// Programs with type 0x01 and writes both registers as the body. The reply must be 0x00,
        /// and its first byte, cast to ProgramResponse, is returned unchecked.
        /// </summary>
        public ProgramResponse Set(MeterReading reading)
        {
            var request = new LCDRequest(communication);
            request.MessageType = 0x01;
            var stream = request.GetRequestStream();
            reading.WriteTo(stream);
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
