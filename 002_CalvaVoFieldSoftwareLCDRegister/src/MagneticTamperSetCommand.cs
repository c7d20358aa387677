/*
 * Exchanges the magnetic tamper settings with the register. Get sends message type 0x17 and parses
 * a 0x07 reply into a MagneticTamperSet. Set sends type 0x07 with the serialized settings and
 * expects a 0x00 reply whose first byte is the ProgramResponse.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class MagneticTamperSetCommand
    {
        private Communications.IRawCommunications comLayer;

        public MagneticTamperSetCommand(Communications.IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// A reply of any other type throws ApplicationException before its payload is parsed.
        /// </summary>
        public MagneticTamperSet Get()
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x17;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x07)
            {
                throw new ApplicationException("Response message type mismatch expected 0x07");
            }

            return new MagneticTamperSet(response.GetResponseStream());
        }

        /// <summary>
        /// The request stream is filled before GetResponse is called.
        /// </summary>
        public ProgramResponse Set(MagneticTamperSet data)
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x07;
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
