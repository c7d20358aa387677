/*
 * Gets and sets a 16-bit transmit time slot over IR. Get sends 0x07 and reads the first two reply
 * bytes little-endian. Set rejects values above 28799 before any I/O, then sends the value
 * little-endian under 0x08 and returns the first reply byte as the set result.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class TransmitTimeSlotCommand
    {
        const byte GetTransmitTimeSlotCommand = 0x07;
        const byte SetTransmitTimeSlotCommand = 0x08;
        const UInt16 MaxTimeSlotValue = 28799; //Max value is 28799 or 0x707F.

        IRawCommunications comLayer;

        public TransmitTimeSlotCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public UInt16 Get()
        {
            IResponse rrs = new OrionMeIRRequest(comLayer)
            {
                MessageType = GetTransmitTimeSlotCommand
            }.GetResponse();

            //verify
            if (rrs.MessageType != GetTransmitTimeSlotCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetTransmitTimeSlotCommand.ToString("X2"));

            Stream s = rrs.GetResponseStream();

            // Reply bytes 7F 70 read as 0x707F, which is 28799.
            return s.ReadLittleEndianUInt16();           
        }

        /// <summary>
        /// The range check runs first, so 28800 (0x7080) throws without anything being sent.
        /// </summary>
        public SetResponse Set(UInt16 transmitTimeSlot)
        {
            //verify that is isn't higher than max.
            if(transmitTimeSlot > MaxTimeSlotValue)
                throw new ApplicationException("Time Slot Value is to large. Max is 28799.");

            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = SetTransmitTimeSlotCommand };
            Stream s = rr.GetRequestStream();

            // 28799 is sent as 7F 70, low byte first.
            s.WriteLittleEndian(transmitTimeSlot);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != SetTransmitTimeSlotCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetTransmitTimeSlotCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            int result = s.ReadByte();

            return (SetResponse)result;
        }
    }
}
