/*
 * Moves blocks of interval history to and from the device, addressed by unit and block index. Get
 * sends unit and index under 0x71 and parses the reply into an IntervalHistoryBlock tagged with
 * that index. Set sends 0x72 with unit, block number and the first reading's time in seconds. It
 * then sends the first reading packed into 32 bits and each later reading packed into 24 bits.
 * Both throw on a reply with a different message type.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using CalvaVo.FieldSoftware.OrionMe;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class HistoricalDataCommand
    {
        private const byte GetHistoricalDataCommand = 0x71;
        private const byte SetHistoricalDataCommand = 0x72;
        private IRawCommunications comLayer;

        public HistoricalDataCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public IntervalHistoryBlock Get(Unit unit, byte index)
        {
            // Indices 0 through 90 pass; 91 and above throw before anything is sent.
            if (index > 90)
            {
                throw new ApplicationException("Historical data block Index out of Range (0-90 only)");
            }
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetHistoricalDataCommand;
            Stream body = request.GetRequestStream();
            body.WriteByte((byte)unit);
            body.WriteByte(index);

            var response = request.GetResponse();
            if (response.MessageType != GetHistoricalDataCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x71");
            }

            Stream responseStream = response.GetResponseStream();

            IntervalHistoryBlock value = new IntervalHistoryBlock(responseStream, index);
            return value;
        }

        public SetResponse Set(Unit unit, IntervalHistoryBlock block)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetHistoricalDataCommand;
            Stream body = request.GetRequestStream();
            body.WriteByte((byte)unit);
			body.WriteByte((byte)block.BlockNumber);

            // The first reading's date supplies the block time, as whole seconds since
            // METime.MEStartDateTime with any fraction dropped. For example, 90.7 seconds is sent
            // as 90.
            var timeOfBlock = block.Reads[0].ReadingDate.Value - METime.MEStartDateTime;
            body.WriteLittleEndian((UInt64)timeOfBlock.TotalSeconds);

            var firstRead = block.Reads[0];

            // Value 28 bit value;
            // Bit 31 = Reverse Flow
            // Bit 30 = Tamper
            // Bit 29 = Error
            // Bit 28 = Programming
            // below uses typecast to uint to prevent overiding negative sign

            uint totalValue = firstRead.RawReading & UInt32.MaxValue >> 4;
            // The mask above keeps the low 28 bits of RawReading, so each flag lands on a cleared
            // bit and adding it works as setting it. Example: raw 0x12345678 masks to 0x02345678,
            // and with Tamper set becomes 0x42345678.
            if (firstRead.Programming) totalValue = totalValue + (1U << 28);
            if (firstRead.DeviceError) totalValue = totalValue + (1U << 29);
            if (firstRead.Tamper) totalValue = totalValue + (1U << 30);
            if (firstRead.ReverseFlow) totalValue = totalValue + (1U << 31);

            body.WriteLittleEndian(totalValue);
            // Starts at 1 because the first reading was already written in the 32-bit form; a
            // block with one reading sends no 24-bit entries.
            for (int x = 1; x < block.Reads.Count; x++)
            {
                // Every entry after the first
                // Value 20 bit value;
                // Bit 23 = Reverse Flow
                // Bit 22 = Tamper
                // Bit 21 = Error
                // Bit 20 = Programming

                uint value = block.Reads[x].RawReading & (1 << 20) - 1;
                // The mask keeps the low 20 bits, since (1 << 20) - 1 is 0xFFFFF. So raw 0x123456
                // becomes 0x023456, and with ReverseFlow set becomes 0x823456, which fits the
                // three bytes written below.
                if (block.Reads[x].Programming) value = value + (1 << 20);
                if (block.Reads[x].DeviceError) value = value + (1 << 21);
                if (block.Reads[x].Tamper) value = value + (1 << 22);
                if (block.Reads[x].ReverseFlow) value = value + (1 << 23);
                body.WriteLittleEndianUInt24(value);
            }

            var response = request.GetResponse();
            if (response.MessageType != SetHistoricalDataCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x72");
            }

            Stream responseStream = response.GetResponseStream();
            int result = responseStream.ReadByte();
            return (SetResponse)result;
        }
    }
}
