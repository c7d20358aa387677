/*
 * Reads and sets a one-byte temperature value on the device over the infrared link. Both calls
 * throw when the reply's message type does not match the request, and Set reports the device's
 * one-byte status as a SetResponse.
 */
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class TemperatureCommand
    {
        const byte GetTemperature = 0x53, SetTemperature = 0x54;

        IRawCommunications comLayer;

        public TemperatureCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte Get()
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = GetTemperature };

            // The get request is sent with no payload.
            var response = request.GetResponse();

            if (response.MessageType != GetTemperature)
            {
                throw new ApplicationException("Response message type mismatch expected 0x53");
            }

            var responseStream = response.GetResponseStream();


            return (byte)responseStream.ReadByte();
        }

        public SetResponse Set(byte temperature)
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = SetTemperature };
            var requestStream = request.GetRequestStream();
            // The byte is widened to 16 bits and written little-endian, so the payload is the
            // temperature followed by a zero byte; for example, 25 is sent as 0x19 0x00.
            requestStream.WriteLittleEndian((ushort)temperature);
            var response = request.GetResponse();
            if (response.MessageType != SetTemperature)
            {
                throw new ApplicationException("Response message type mismatch expected 0x54");
            }

            var responseStream = response.GetResponseStream();


            // The reply's status byte is converted to SetResponse.
            return (SetResponse)responseStream.ReadByte();
        }
    }
}
