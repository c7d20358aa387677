/*
 * Reads and programs the manufacturing record over the encoder link, with a fixed request type and
 * expected reply type for each direction.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.LCDEncoder.Properties;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class ManufacturingInformationCommand
    {
        private IRawCommunications comLayer;

        public ManufacturingInformationCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        #region Commands
        /// <summary>
        /// Request 0x12 must be answered by type 0x02. The reply body is then parsed field by field
        /// into ManufacturingInformation.
        /// </summary>
        public ManufacturingInformation Get()
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x12;
            var response = request.GetResponse();
            if (response.MessageType != 0x02)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x02");
            }

            return new ManufacturingInformation(response.GetResponseStream());
        }

        /// <summary>
        /// Programming uses type 0x02 and sends the full record, including the lock bit and the
        /// full manufacturing number.
        /// </summary>
        public ProgramResponse Set(ManufacturingInformation data)
        {
            var request = new LCDRequest(comLayer);
            request.MessageType = 0x02;
            var stream = request.GetRequestStream();
            // WriteTo parses SerialNumber, so a bad serial throws here, before GetResponse is
            // called.
            data.WriteTo(stream);
            var response = request.GetResponse();
            // Any reply type other than 0x00 throws. On 0x00, the first body byte is cast to
            // ProgramResponse without checking that it is a named value.
            if (response.MessageType != 0x00)
            {
                throw new ApplicationException(Resources.Response_message_type_mismatch_expected + "0x00");
            }

            return (ProgramResponse)response.GetResponseStream().ReadByte();
        }
        #endregion
    }
}
