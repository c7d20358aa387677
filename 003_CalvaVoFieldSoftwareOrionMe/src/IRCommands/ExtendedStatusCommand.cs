/*
 * Reads and writes a unit's extended status over IR. Get sends the unit byte under 0x13 and passes
 * a fixed 10-byte reply body to Status.Parse. Set sends the unit byte followed by the status's own
 * serialized form under 0x14, then returns the first reply byte. Both throw ApplicationException
 * if the reply's message type differs from the one sent.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe.IRCommands
{
    public class ExtendedStatusCommand
    {
        const byte GetExtendedStatusCommand = 0x13;
        const byte SetExtendedStatusCommand = 0x14;

        IRawCommunications comLayer;

        public ExtendedStatusCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public Status Get(Unit unit)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = GetExtendedStatusCommand };
            Stream s = rr.GetRequestStream();
            // In both directions the unit selector is the first body byte.
            s.WriteByte((byte)unit);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != GetExtendedStatusCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + GetExtendedStatusCommand.ToString("X2"));

            s = rrs.GetResponseStream();

            byte[] data = new byte[10];

            // Read may return fewer than 10 bytes. The rest of the buffer then stays zero and is
            // parsed anyway.
            s.Read(data, 0, data.Length);

            return Status.Parse(data);
        }

        public SetResponse Set(Status data, Unit unit)
        {
            OrionMeIRRequest rr = new OrionMeIRRequest(comLayer) { MessageType = SetExtendedStatusCommand };
            Stream s = rr.GetRequestStream();
            s.WriteByte((byte)unit);
            data.WriteTo(s);

            IResponse rrs = rr.GetResponse();

            //verify
            if (rrs.MessageType != SetExtendedStatusCommand)
                throw new ApplicationException("Response message type mismatch expected 0x" + SetExtendedStatusCommand.ToString("X2"));

            return (SetResponse)rrs.GetResponseStream().ReadByte();

        }
    }
}
