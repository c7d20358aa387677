/*
 * Reads and writes a unit's 32-bit serial number over IR. Both requests start with the unit byte.
 * Get (0x05) returns the first four reply bytes as a little-endian value. Set (0x06) appends the
 * new number little-endian and returns the first reply byte as the set result.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class SerialNumberCommand
    {
        const byte GetSerialNumberCommand = 0x05;
        const byte SetSerialNumberCommand = 0x06;

        IRawCommunications comLayer;

        public SerialNumberCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public UInt32 Get(Unit unit)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetSerialNumberCommand };
            Stream s = rr.GetRequestStream();
            s.WriteByte((byte)unit);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetSerialNumberCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetSerialNumberCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            // A reply beginning 45 23 01 00 reads as serial 0x00012345.
            return s.ReadLittleEndianUInt32();
        }

        public SetResponse Set(Unit unit, UInt32 serialNumber)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = SetSerialNumberCommand };
            Stream s = rr.GetRequestStream();
            s.WriteByte((byte)unit);
            // The serial 0x00012345 is sent as 45 23 01 00 after the unit byte, making a five-byte
            // body.
            s.WriteLittleEndian(serialNumber);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != SetSerialNumberCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetSerialNumberCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            int result = s.ReadByte();

            return (SetResponse)result;
           

        }
    }
}
