/*
 * Reads and sets the repeater's operational mode over IR. Get sends message 0x3B and casts the
 * first reply byte to RepeaterOperationalMode. Set sends 0x3C with the mode as one byte and
 * returns the endpoint's status byte as a SetResponse. Each throws ApplicationException when the
 * reply's message type differs from the request's.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RepeaterOperationalModeCommand
    {
        const byte GetMessageType = 0x3B; // 59
        const byte SetMessageType = 0x3C; // 60

        private IRawCommunications comLayer;

        public RepeaterOperationalModeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Gets the current repeater operational mode
        /// </summary>
        /// <returns>Current repeater operational mode</returns>
        public RepeaterOperationalMode Get()
        {
            // Set up communications
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer) { MessageType = GetMessageType };

            // Get a response object back
            IResponse response = request.GetResponse();

            // The type is checked before the body is read, so a mismatched reply never produces a
            // mode.
            if (response.MessageType != GetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x3B");
            }

            // The byte is cast without checking that it names a defined mode; an empty body gives
            // -1.
            return (RepeaterOperationalMode)response.GetResponseStream().ReadByte();
        }

        /// <summary>
        /// Sets the repeater operational mode
        /// </summary>
        /// <param name="operationalMode"></param>
        /// <returns>SetResponse</returns>
        public SetResponse Set(RepeaterOperationalMode operationalMode)
        {
            // Set up communications
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetMessageType;
            Stream requestStream = request.GetRequestStream();
            // The mode goes out as its numeric value in a single byte.
            requestStream.WriteByte((byte)operationalMode);

            // Get a response object back
            IResponse response = request.GetResponse();

            if (response.MessageType != SetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x3C");
            }

            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
