/*
 * Requests a time-synced reading for one unit by sending message type 17 with the unit as a
 * one-byte body. It checks that the reply echoes the type and returns the first four reply bytes
 * as a 32-bit value.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class MobileTimeSyncedReadingCommand
    {
        /// <summary>
        /// 17 decimal is 0x11, the value named in the mismatch message.
        /// </summary>
        private const byte GetMobileTimeSyncReading = 17;
        private IRawCommunications comLayer;

        public MobileTimeSyncedReadingCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public uint Get(Unit unit)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetMobileTimeSyncReading;
            Stream body = request.GetRequestStream();
            //Channel A,B,C
            body.WriteByte((byte)unit);

            IResponse response = request.GetResponse();
            if (response.MessageType != GetMobileTimeSyncReading)
            {
                throw new ApplicationException("Response message type mismatch expected 0x11");
            }

            Stream responseStream = response.GetResponseStream();
            //LittleEndian uint
            return responseStream.ReadLittleEndianUInt32();
        }
    }
}
