/*
 * Reads and writes the manufacturing block. Get sends message type 0x12 and parses a 0x02 reply
 * into ManufacturingInformation. Set sends type 0x02 carrying the serialized block and expects a
 * 0x00 reply whose first byte is cast to ProgramResponse.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class ManufacturingInformationCommand
    {
        private Communications.IRawCommunications comLayer;

        public ManufacturingInformationCommand(Communications.IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public ManufacturingInformation Get()
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x12;
            Communications.IResponse response = request.GetResponse();

            if (response.MessageType != 0x02)
            {
                throw new ApplicationException("Response message type mismatch expected 0x02");
            }

            return new ManufacturingInformation(response.GetResponseStream());
        }

        /// <summary>
        /// The block is serialized into the request stream before GetResponse is called. A status
        /// byte outside the named ProgramResponse members is returned as its raw number, and an
        /// empty reply gives -1.
        /// </summary>
        public ProgramResponse Set(ManufacturingInformation data)
        {
            ELCDRequest request = new ELCDRequest(this.comLayer);
            request.MessageType = 0x02;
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
