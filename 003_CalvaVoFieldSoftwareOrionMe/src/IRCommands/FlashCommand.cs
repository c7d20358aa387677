/*
 * Reads a block of flash over IR. The request body is a 24-bit address sent most significant byte
 * first, followed by a one-byte length. The reply body is copied byte by byte into an array of
 * that length.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class FlashCommand
    {
        const byte GetFlashCommand = 0x75;

        IRawCommunications comLayer;

        public FlashCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte[] Get(UInt32 address, byte length)
        {
            // The address must fit in the three bytes that are sent: 0x123456 passes, and
            // 0x1000000 throws before any I/O.
            if (address > 0xFFFFFF)
                throw new ApplicationException("Address must be less than 0x01000000");

            // A single read is limited to 250 bytes. A length of 0 still performs the exchange and
            // returns an empty array.
            if (length > 250)
                throw new ApplicationException("Length must be less than 251");

            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetFlashCommand };

            Stream s = rr.GetRequestStream();

            byte addressByte;

            //Output the address in most significant byte order
            addressByte = (byte)(address >> 16);
            // For 0x123456 the bytes sent are 0x12, 0x34, 0x56. This big-endian order differs from
            // the little-endian fields used elsewhere.
            s.WriteByte(addressByte);
            addressByte = (byte)(address >> 8);
            s.WriteByte(addressByte);
            addressByte = (byte)address;
            s.WriteByte(addressByte);

            s.WriteByte(length);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetFlashCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetFlashCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            byte[] retValue = new byte[length];
            for (int i = 0; i < length; i++)
            {
                // If the reply is short, ReadByte returns -1, which is stored here as 0xFF.
                retValue[i] = (byte)s.ReadByte();
            }
            return retValue;
        }
    }
}
