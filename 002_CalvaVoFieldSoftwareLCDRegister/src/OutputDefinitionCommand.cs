/*
 * Reads and writes the output settings. Get sends message type 0x16 and parses a 0x06 reply into
 * an OutputDefinition. Set sends type 0x06 with the serialized settings and expects a 0x00 reply.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class OutputDefinitionCommand
    {
        private Communications.IRawCommunications comLayer;

        public OutputDefinitionCommand(Communications.IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// A wrong reply type throws ApplicationException.
        /// </summary>
        public OutputDefinition Get()
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x16;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x06)
            {
                throw new ApplicationException("Response message type mismatch expected 0x02");
            }

            return new OutputDefinition(response.GetResponseStream());
        }

        /// <summary>
        /// Returns the first reply byte cast to ProgramResponse, such as Success (0x06) or
        /// CommandLocked (0x0a); an unnamed code comes back as its number.
        /// </summary>
        public ProgramResponse Set(OutputDefinition data)
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x06;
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
