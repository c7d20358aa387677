/*
 * Wakes the device over IR by writing a run of padding followed by 0x95, then reads a reply using
 * 0x4B. Returns true only when the reply's message type is 0. A TimeoutException gives false, and
 * any other exception propagates.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.OrionMe
{
    public class OrionMeWakeUpSender : IWakupSender
    {
        #region IWakupSender Members

        public bool Wakeup(IRawCommunications communications)
        {
            Stream s = new MemoryStream();
            s.AddPadding(0, 1000);
            s.WriteByte(0x95);
            // The wake bytes are sent in a single write before any reply is read.
            communications.Write(((MemoryStream)s).ToArray());

            try
            {
                IRResponse rrs = new IRResponse(new IRResponseReader(communications, 0x4B).ReadResponse());
                return rrs.MessageType == 0;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        #endregion
    }
}
