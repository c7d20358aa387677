/*
 * Reads and writes the meter totals. Get sends message type 0x11 and parses a 0x01 reply into a
 * MeterReading. Set sends type 0x01 with both totals and expects a 0x00 reply whose first byte is
 * the ProgramResponse.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class MeterReadingCommand
    {
        private Communications.IRawCommunications communication;

        public MeterReadingCommand(Communications.IRawCommunications communication)
        {
            this.communication = communication;
        }

        public MeterReading Get()
        {
            ELCDRequest request = new ELCDRequest(this.communication);
            request.MessageType = 0x11;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x01)
            {
                throw new ApplicationException("Response message type mismatch expected 0x01");
            }

            return new MeterReading(response.GetResponseStream());
        }

        /// <summary>
        /// The totals must be written into the request stream before GetResponse is called. Any
        /// reply type other than 0x00 throws ApplicationException, and an empty status payload
        /// returns -1.
        /// </summary>
        public ProgramResponse Set(MeterReading reading)
        {
            ELCDRequest request = new ELCDRequest(this.communication);
            request.MessageType = 0x01;
            Stream stream = request.GetRequestStream();
            reading.WriteTo(stream);
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x00)
            {
                throw new ApplicationException("Response message type mismatch expected 0x00");
            }

            return (ProgramResponse)response.GetResponseStream().ReadByte();
        }
    }

}
