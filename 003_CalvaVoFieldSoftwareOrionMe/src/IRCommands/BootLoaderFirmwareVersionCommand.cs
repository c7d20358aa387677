/*
 * Asks the device for its boot loader version with message type 0x70 and an empty body. It checks
 * that the response echoes that type, then parses the first three response bytes into a
 * BootLoaderFirmwareVersionModel.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class BootLoaderFirmwareVersionCommand
    {
        private const byte GetBootLoaderFirmwareVersionCommand = 0x70;
        private IRawCommunications comLayer;

        public BootLoaderFirmwareVersionCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public BootLoaderFirmwareVersionModel Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetBootLoaderFirmwareVersionCommand;

            request.GetRequestStream();

            var response = request.GetResponse();
            if (response.MessageType != GetBootLoaderFirmwareVersionCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x70");
            }

            Stream responseStream = response.GetResponseStream();
            // The model reads major, minor and type in that order, so the response bytes are taken
            // in that sequence.
            BootLoaderFirmwareVersionModel result = new BootLoaderFirmwareVersionModel(responseStream);
            return result;
        }
    }
}
