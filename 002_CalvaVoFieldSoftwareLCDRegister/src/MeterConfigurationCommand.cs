/*
 * Reads and writes the meter configuration block. Get sends message type 0x13 and parses a 0x03
 * reply into a MeterConfiguration. Set sends type 0x03 with the serialized block and expects a
 * 0x00 reply carrying a ProgramResponse status byte.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class MeterConfigurationCommand
    {
        private Communications.IRawCommunications comLayer;

        public MeterConfigurationCommand(Communications.IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Every Get and Set builds its own ELCDRequest, so one command object can be reused for
        /// several calls. A reply of the wrong type throws ApplicationException.
        /// </summary>
        public MeterConfiguration Get()
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x13;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x03)
            {
                throw new ApplicationException("Response message type mismatch expected 0x02");
            }

            return new MeterConfiguration(response.GetResponseStream());
        }

        public ProgramResponse Set(MeterConfiguration data)
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x03;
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
