/*
 * Reads and writes a battery fuel gauge value over the IR link, one request per call. Get sends
 * message 0x51 with no body and reads a 4-byte little-endian value. Set sends 0x52 with the value
 * in that form and returns the single status byte. Both throw ApplicationException unless the
 * reply repeats the request's message type.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class BatteryFuelGaugeCommand
    {
        const byte GetBatteryFuelGauge = 0x51; // 81
        const byte SetBatteryFuelGauge = 0x52; // 82

        private IRawCommunications comLayer;

        public BatteryFuelGaugeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public UInt32 Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetBatteryFuelGauge; 
            IResponse response = request.GetResponse();

            if (response.MessageType != GetBatteryFuelGauge)
            {
                throw new ApplicationException("Response message type mismatch expected 0x51");
            }

            Stream body = response.GetResponseStream();
            return body.ReadLittleEndianUInt32();
        }

        public SetResponse Set(UInt32 fuelGauge)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetBatteryFuelGauge; 
            Stream requestStream = request.GetRequestStream();
            requestStream.WriteLittleEndian(fuelGauge);

            IResponse response = request.GetResponse();

            if (response.MessageType != SetBatteryFuelGauge)
            {
                throw new ApplicationException("Response message type mismatch expected 0x52");
            }

            Stream body = response.GetResponseStream();

            // If the reply body is empty, ReadByte returns -1, and that value is cast to
            // SetResponse unchanged.
            int rawStatus = body.ReadByte();

            return (SetResponse)rawStatus;
        }
    }
}
