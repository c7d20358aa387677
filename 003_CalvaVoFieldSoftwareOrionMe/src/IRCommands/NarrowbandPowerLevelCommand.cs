using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    /// <summary>
    /// Reads and sets the narrowband radio power level as one byte over the infrared link.
    /// </summary>
    public class NarrowbandPowerLevelCommand
    {
        const byte GetMessageType = 0x88;
        const byte SetMessageType = 0x89;

        private IRawCommunications comLayer;

        public NarrowbandPowerLevelCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Gets the current power level of the Orion
        /// </summary>
        /// <returns>Current power level as a single byte</returns>
        public byte Get()
        {
            // Set up communications
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer){MessageType=GetMessageType};

            // Get a response object back
            IResponse response = request.GetResponse();

            // The echoed message type must match the request, otherwise the reply belongs to
            // another exchange.
            if (response.MessageType != GetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x88");
            }

            // An empty body makes ReadByte return -1, which becomes 255 after the cast.
            return (byte)response.GetResponseStream().ReadByte();
        }

        /// <summary>
        /// Sets the power level of the Orion
        /// </summary>
        /// <param name="value"></param>
        /// <returns>SetResponse</returns>
        public SetResponse Set(byte value)
        {
            // Set up communications
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetMessageType;
            Stream requestStream = request.GetRequestStream();
            // The power level is the whole request payload, one byte.
            requestStream.WriteByte(value);

            // Get a response object back
            IResponse response = request.GetResponse();

            if (response.MessageType != SetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x89");
            }

            Stream body = response.GetResponseStream();

            // The status byte is cast straight to SetResponse with no range check.
            int rawStatus = body.ReadByte();

            return (SetResponse)rawStatus;
        }
    }
}
