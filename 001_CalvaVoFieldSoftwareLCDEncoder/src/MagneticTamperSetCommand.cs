/*
 * Reads and programs the magnetic tamper settings, pairing each request type with the one reply
 * type it accepts.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;
using CalvaVo.FieldSoftware.LCDEncoder;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class MagneticTamperSetCommand
    {
        private IRawCommunications comLayer;

        public MagneticTamperSetCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        #region Commands
        /// <summary>
        /// Request 0x17 must be answered by type 0x07. Any other type throws ApplicationException
        /// before the body is parsed.
        /// </summary>
        public MagneticTamperSet Get()
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x17;
            var response = request.GetResponse();
            if (response.MessageType != 0x07)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x07");
            }

            return new MagneticTamperSet(response.GetResponseStream());
        }

        /// <summary>
        /// Programs with type 0x07, the same value the read reply carries, and writes the record as
        /// the body. The reply must be 0x00, and its first byte is the status.
        /// </summary>
        public ProgramResponse Set(MagneticTamperSet data)
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x07;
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
