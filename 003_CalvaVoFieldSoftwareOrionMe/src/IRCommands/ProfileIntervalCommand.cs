/*
 * Gets and sets the endpoint's profile interval over IR as a single byte. Get sends message 9 and
 * returns the first byte of the reply body. Set sends message 10 with the new byte and returns the
 * endpoint's one-byte status. Either method throws ApplicationException if the reply's message
 * type differs from the one sent.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class ProfileIntervalCommand
    {
        const byte GetProfileIntervalCommand = 9;
        const byte SetProfileIntervalCommand = 10;

        private IRawCommunications comLayer;

        public ProfileIntervalCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Get current profile interval
        /// </summary>
        /// <returns>Currently set value</returns>
        public byte Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetProfileIntervalCommand;
            IResponse response = request.GetResponse();

            if (response.MessageType != GetProfileIntervalCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x09");
            }

            Stream body = response.GetResponseStream();
            // An empty body gives -1 from ReadByte, which the cast turns into 255.
            return (byte)body.ReadByte();
        }

        /// <summary>
        /// Set the profile interval
        /// </summary>
        /// <param name="interval">Profile interval</param>
        public SetResponse Set(byte interval)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetProfileIntervalCommand;
            Stream requestStream = request.GetRequestStream();
            // The interval goes out unchanged; no range is checked here, so any byte value reaches
            // the endpoint.
            requestStream.WriteByte(interval);

            IResponse response = request.GetResponse();

            if (response.MessageType != SetProfileIntervalCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x0a");
            }

            Stream body = response.GetResponseStream();

            int rawStatus = body.ReadByte();

            return (SetResponse)rawStatus;
        }
    }
}
