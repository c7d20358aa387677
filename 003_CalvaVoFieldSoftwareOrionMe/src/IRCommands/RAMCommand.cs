/*
 * Reads and writes device memory over the infrared link using one get type and one set type. The
 * first payload byte selects the access size, 0 for a byte and 1 for a 16-bit word. Every call
 * throws when the reply's message type differs from the one it sent.
 */
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class RAMCommand
    {
        const byte GetRAMCommand = 0x73, SetRAMCommand = 0x74;

        IRawCommunications comLayer;

        public RAMCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte GetByte(ushort address)
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = GetRAMCommand };

            var requestStream = request.GetRequestStream();
            // Selector 0 requests one byte; the 16-bit address follows in little-endian order.
            requestStream.WriteByte(0);
            requestStream.WriteLittleEndian(address);
            var response = request.GetResponse();

            if (response.MessageType != GetRAMCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x73");
            }

            var responseStream = response.GetResponseStream();

            // The reply's first byte is the memory value.
            return (byte)responseStream.ReadByte();
        }

        public ushort GetWord(ushort address)
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = GetRAMCommand };

            var requestStream = request.GetRequestStream();
            // Selector 1 requests a word, so the reply is read as a 16-bit little-endian value.
            requestStream.WriteByte(1);
            requestStream.WriteLittleEndian(address);
            var response = request.GetResponse();

            if (response.MessageType != GetRAMCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x73");
            }

            var responseStream = response.GetResponseStream();

            return responseStream.ReadLittleEndianUInt16();
        }

        public SetResponse SetByte(byte ramByte)
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = SetRAMCommand };
            var requestStream = request.GetRequestStream();
            // The set payload is the size selector followed directly by the value, with no address
            // field.
            requestStream.WriteByte(0);
            requestStream.WriteByte(ramByte);
            var response = request.GetResponse();
            if (response.MessageType != SetRAMCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x74");
            }

            var responseStream = response.GetResponseStream();


            // One status byte in the reply is mapped onto SetResponse.
            return (SetResponse)responseStream.ReadByte();
        }



        public SetResponse SetWord(ushort word)
        {

            var request = new OrionMeIRRequest(comLayer) { MessageType = SetRAMCommand };
            var requestStream = request.GetRequestStream();
            requestStream.WriteByte(1);
            // The word is written in little-endian order after selector 1.
            requestStream.WriteLittleEndian(word);
            var response = request.GetResponse();
            if (response.MessageType != SetRAMCommand)
            {
                throw new ApplicationException("Response message type mismatch expected 0x74");
            }

            var responseStream = response.GetResponseStream();


            return (SetResponse)responseStream.ReadByte();
        }

    }
}
