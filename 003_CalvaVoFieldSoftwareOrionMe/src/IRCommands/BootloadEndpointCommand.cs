/*
 * Drives endpoint firmware loading over IR with two requests. Enter (0x90) sends the image's size,
 * password, version and checksum. ProgramBlock (0x93) sends one block from the caller unchanged.
 * Each returns the first reply byte as a SetResponse and throws ApplicationException if the reply
 * carries a different message type. BootloadTransceiverCommand.Enter frames the same four values,
 * in the same order, for the radio path.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class BootloadEndpointCommand
    {
        const int BootloadEnterCommand = 0x90; // 144
        const int ProgramBlockCommand = 0x93; // 147

        private IRawCommunications comLayer;

        public BootloadEndpointCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Enter(ushort fileSize, uint password, ushort version, uint fileChecksum)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = BootloadEnterCommand;
            Stream writeStream = request.GetRequestStream();
            // The values are little-endian, 12 bytes in all: size 2, password 4, version 2,
            // checksum 4. This order is part of the message layout.
            writeStream.WriteLittleEndian(fileSize);
            writeStream.WriteLittleEndian(password);
            writeStream.WriteLittleEndian(version);
            writeStream.WriteLittleEndian(fileChecksum);

            IResponse response = request.GetResponse();

            if (response.MessageType != BootloadEnterCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x90");
            }

            Stream body = response.GetResponseStream();

            int rawStatus = body.ReadByte();

            return (SetResponse)rawStatus;
        }

        public SetResponse ProgramBlock(byte[] data)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = ProgramBlockCommand; 
            Stream writeStream = request.GetRequestStream();
            // The whole array becomes the request body, so the caller chooses the block size.
            writeStream.Write(data, 0, data.Length);

            IResponse response = request.GetResponse();

            if (response.MessageType != ProgramBlockCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x93");
            }

            Stream body = response.GetResponseStream();

            int rawStatus = body.ReadByte();

            return (SetResponse)rawStatus;
        }
    }
}
