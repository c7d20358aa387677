/*
 * Reads and writes the device's transmit mode settings as TransmitModeData. Get sends 0x8A with no
 * body and parses the reply. Set sends 0x8B with the data written by WriteTo and returns the first
 * reply byte as a SetResponse. A reply with a different message type throws an
 * ApplicationException.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class MobileTransmitModeCommand
    {
        private const byte GetMessageType = 0x8A;
        private const byte SetMessageType = 0x8B;
        private IRawCommunications comLayer;

        public MobileTransmitModeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public TransmitModeData Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetMessageType;

            var response = request.GetResponse();
            if (response.MessageType != GetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x8A");
            }

            // The whole reply stream goes to TransmitModeData, whose constructor decides how many
            // bytes it reads.
            return new TransmitModeData(response.GetResponseStream());
        }

        public SetResponse Set(TransmitModeData data)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetMessageType;

            Stream body = request.GetRequestStream();
            data.WriteTo(body);

            var response = request.GetResponse();
            if (response.MessageType != SetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x8B");
            }

            // An empty reply makes ReadByte return -1, which is cast unchanged.
            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
