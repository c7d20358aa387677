/*
 * Wakes the encoder by sending a buffer built by AddPadding followed by 0x72, then checks the
 * reply's first byte.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public class LCDWakeUpSender : IWakupSender
    {
        /// <summary>
        /// Returns false on a timeout or on any first reply byte other than Success (0x06). Other
        /// exceptions propagate to the caller.
        /// </summary>
        public bool Wakeup(IRawCommunications communications)
        {
            var data = new MemoryStream();
            data.AddPadding(0, 1000);
            data.WriteByte(0x72);
            communications.Write(data.ToArray());
            try
            {
                var response = new IRResponse(new IRResponseReader(communications, 0x28).ReadResponse());
                return response.GetResponseStream().ReadByte() == (int)ProgramResponse.Success;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }
    }
}
