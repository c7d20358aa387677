/*
 * Fetches and stores a device's emergency configuration as a Get/Set pair. Get sends 0x31 with an
 * empty body and builds an EmergencyConfigurationModel from the response. Set sends 0x32 with the
 * model serialised by WriteStream and returns the first response byte as a SetResponse. Either
 * call throws an ApplicationException if the response does not echo its message type.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class EmergencyConfigurationCommand
    {
        private const byte GetEmergencyConfigurationCommand = 0x31;
        private const byte SetEmergencyConfigurationCommand = 0x32;
        private IRawCommunications comLayer;

        public EmergencyConfigurationCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public EmergencyConfigurationModel Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetEmergencyConfigurationCommand;
            request.GetRequestStream();

            var response = request.GetResponse();
            if (response.MessageType != GetEmergencyConfigurationCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x31");
            }

            Stream responseStream = response.GetResponseStream();
            return new EmergencyConfigurationModel(responseStream);
        }

        public SetResponse Set(EmergencyConfigurationModel emergencyConfig)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetEmergencyConfigurationCommand;
            Stream body = request.GetRequestStream();
            // The model serialises itself into the body before GetResponse is called, so the
            // request carries the whole configuration.
            emergencyConfig.WriteStream(body);

            var response = request.GetResponse();
            if (response.MessageType != SetEmergencyConfigurationCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x32");
            }

            Stream responseStream = response.GetResponseStream();
            // If the response body is empty, ReadByte returns -1 and that value is cast to
            // SetResponse as is.
            int result = responseStream.ReadByte();
            return (SetResponse)result;
        }
    }
}
