/*
 * Reads and writes a single configuration byte on the register. Get sends message type 0x14 and
 * takes the first byte of a 0x04 reply. Set sends type 0x04 with that byte as the whole payload
 * and expects a 0x00 reply carrying a ProgramResponse code. Each call builds its own ELCDRequest,
 * so the class keeps no state beyond the communications layer.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister.Commands
{
    internal class ConfigurationByteCommand
    {
        private Communications.IRawCommunications comLayer;

        public ConfigurationByteCommand(Communications.IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// An empty 0x04 reply yields 255, because ReadByte's -1 is cast to byte.
        /// </summary>
        public byte Get()
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x14;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x04)
            {
                throw new ApplicationException("Response message type mismatch expected 0x04");
            }

            return (byte)response.GetResponseStream().ReadByte();
        }

        public ProgramResponse Set(byte data)
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x04;
            Stream stream = request.GetRequestStream();
            stream.WriteByte(data);
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x00)
            {
                throw new ApplicationException("Response message type mismatch expected 0x00");
            }

            return (ProgramResponse)response.GetResponseStream().ReadByte();
        }
    }
}
