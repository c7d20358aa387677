/*
 * Reads and writes a single emergency mask byte. Get sends 0x33 and returns the first byte of the
 * reply. Set sends 0x34 with the mask as a one-byte body and returns the reply's first byte as a
 * SetResponse. A reply carrying any other message type raises an ApplicationException.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class EmergencyMaskCommand
    {
        private const byte GetEmergencyMaskCommand = 0x33;
        private const byte SetEmergencyMaskCommand = 0x34;
        private IRawCommunications comLayer;

        public EmergencyMaskCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetEmergencyMaskCommand;
            request.GetRequestStream();

            var response = request.GetResponse();
            if (response.MessageType != GetEmergencyMaskCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x33");
            }

            Stream responseStream = response.GetResponseStream();

            // Only one byte is read; an empty reply makes ReadByte return -1, which the cast turns
            // into 0xFF.
            byte mask = (byte)responseStream.ReadByte();

            return mask;
        }

        public SetResponse Set(byte mask)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetEmergencyMaskCommand;
            Stream body = request.GetRequestStream();
            // The mask is the whole request body: one byte with no framing of its own.
            body.WriteByte(mask);

            var response = request.GetResponse();
            if (response.MessageType != SetEmergencyMaskCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x34");
            }

            Stream responseStream = response.GetResponseStream();
            int result = responseStream.ReadByte();
            return (SetResponse)result;
        }
    }
}
