/*
 * Reads and writes a mobile schedule made of two 16-bit values over the IR link with message types
 * 0x0d and 0x0e. Each call opens a new request, verifies the reply echoes the sent type and throws
 * ApplicationException otherwise. Both directions use the same layout, MobileInterval then
 * MobileStart, each little-endian, so the field order in Get and Set must stay matched.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class MobileScheduleCommand
    {
        const byte GetMobileSchedule = 0x0d;
        const byte SetMobileSchedule = 0x0e;

        private IRawCommunications comLayer;

        public MobileScheduleCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public MobileScheduleData Get()
        {
            OrionMeIRRequest callData = new OrionMeIRRequest(comLayer);
            callData.MessageType = GetMobileSchedule;
            IResponse getResponse = callData.GetResponse();
            if (getResponse.MessageType != GetMobileSchedule)
            {
                throw new ApplicationException("Response message type mismatch expected 0x0d");
            }
            System.IO.Stream responseStream = getResponse.GetResponseStream();
            MobileScheduleData data=new MobileScheduleData();
            // Bytes 0-1 are the interval and bytes 2-3 the start; the reply 0x3C 0x00 0x00 0x00
            // gives interval 60 and start 0.
            data.MobileInterval = responseStream.ReadLittleEndianUInt16();
            data.MobileStart = responseStream.ReadLittleEndianUInt16();
            return data;
        }

        public SetResponse Set(MobileScheduleData data)
        {
            OrionMeIRRequest callData = new OrionMeIRRequest(comLayer);
            callData.MessageType = SetMobileSchedule;
            System.IO.Stream request = callData.GetRequestStream();
            request.WriteLittleEndian(data.MobileInterval);
            request.WriteLittleEndian(data.MobileStart);
            IResponse getResponse = callData.GetResponse();
            if (getResponse.MessageType != SetMobileSchedule)
            {
                throw new ApplicationException("Response message type mismatch expected 0x0e");
            }
            System.IO.Stream responseStream = getResponse.GetResponseStream();
            // The status is the reply's first byte; -1 on an empty reply is cast unchanged.
            int setResponse = responseStream.ReadByte();
            return (SetResponse)setResponse;
        }


    }
}
