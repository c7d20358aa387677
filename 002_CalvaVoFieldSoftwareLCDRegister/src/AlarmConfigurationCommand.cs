/*
 * Reads and writes the alarm settings with one ELCDRequest per call. Get sends message type 0x15
 * and parses a 0x05 reply into an AlarmConfiguration. Set sends type 0x05 carrying the serialized
 * settings and expects a 0x00 reply.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class AlarmConfigurationCommand
    {
        private Communications.IRawCommunications comLayer;

        public AlarmConfigurationCommand(Communications.IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public AlarmConfiguration Get()
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x15;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x05)
            {
                throw new ApplicationException("Response message type mismatch expected 0x02");
            }

            return new AlarmConfiguration(response.GetResponseStream());
        }

        /// <summary>
        /// The request stream is filled before GetResponse is called. The reply's first byte is
        /// cast to ProgramResponse, so a code outside the named members comes back as its raw
        /// number, and an empty reply gives -1.
        /// </summary>
        public ProgramResponse Set(AlarmConfiguration data)
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x05;
            Stream stream = request.GetRequestStream();
            data.WriteTo(stream);
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x00)
            {
                throw new ApplicationException("Response message type mismatch expected 0x00");
            }

            return (ProgramResponse)response.GetResponseStream().ReadByte();
        }
    }
}
