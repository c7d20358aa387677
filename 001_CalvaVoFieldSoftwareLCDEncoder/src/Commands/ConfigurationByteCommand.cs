/*
 * Reads and writes a single configuration byte on the encoder, using the same request and
 * checked-reply pattern as the record commands but with a one-byte payload.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;

namespace CalvaVo.FieldSoftware.LCDEncoder.Commands
{
    internal class ConfigurationByteCommand
    {
        private IRawCommunications comLayer;

        public ConfigurationByteCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        #region Commands
        /// <summary>
        /// Type 0x14 asks for the byte, and the reply must be 0x04. An empty reply body yields
        /// 0xFF, because ReadByte's -1 is cast to Byte.
        /// </summary>
        public byte Get()
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x14;
            var response = request.GetResponse();
            if (response.MessageType != 0x04)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x04");
            }

            return (Byte)response.GetResponseStream().ReadByte();
        }

        /// <summary>
        /// Sends type 0x04 with the byte as the whole body and expects reply type 0x00 carrying the
        /// status code.
        /// </summary>
        public ProgramResponse Set(byte data)
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x04;
            var stream = request.GetRequestStream();
            stream.WriteByte(data);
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
