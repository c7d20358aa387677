/*
 * Reads and writes a device's list of 32-bit endpoint values over the raw communications layer.
 * Each call builds a new OrionMeIRRequest, sets the message type and sends. Any response whose
 * message type does not echo the request is rejected with an ApplicationException.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class AssignedEndpointsCommand
    {
        private const byte GetMessageType = 0x2A;
        private const byte SetMessageType = 0x2B;
        private IRawCommunications comLayer;

        public AssignedEndpointsCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }


        public IList<uint> Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetMessageType;

            var response = request.GetResponse();
            if (response.MessageType != GetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x2A");
            }

            List<uint> list = new List<uint>();
            Stream responseStream = response.GetResponseStream();
            // The body must hold whole 4-byte values: 12 bytes gives three endpoints, 10 bytes
            // throws, and an empty body gives an empty list.
            if (responseStream.Length % sizeof(uint) != 0)
            {
                throw new ApplicationException("Invalid list length");
            }

            while (responseStream.Position != responseStream.Length)
            {
                list.Add(responseStream.ReadLittleEndianUInt32());
            }

            return list;
        }

        public SetResponse Set(IList<uint> endpoints)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetMessageType;

            Stream body = request.GetRequestStream();
            // Endpoints go in list order as four little-endian bytes each; an empty list sends an
            // empty body.
            foreach (uint endpoint in endpoints)
            {
                body.WriteLittleEndian(endpoint);
            }

            var response = request.GetResponse();
            if (response.MessageType != SetMessageType)
            {
                throw new ApplicationException("Response message type mismatch expected 0x2B");
            }

            Stream responseStream = response.GetResponseStream();
            // Only the first response byte is used as the status; on an empty body ReadByte
            // returns -1, which is cast as is.
            int result = responseStream.ReadByte();
            return (SetResponse)result;
        }
    }
}
