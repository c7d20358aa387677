/*
 * Wakes the register by writing, in one Write, a buffer built with AddPadding(0x00, 1000) followed
 * by the byte 0x72. It then reads one reply and returns true only when the reply's first byte
 * equals ProgramResponse.Success.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class ELCDWakeUpSender : Communications.IWakupSender
    {
        public bool Wakeup(CalvaVo.FieldSoftware.Communications.IRawCommunications communications)
        {
            MemoryStream data = new MemoryStream();
            data.AddPadding(0x00, 1000);
            data.WriteByte(0x72);
            communications.Write(data.ToArray());
            try
            {
                Communications.IRResponse response = new Communications.IRResponse(new Communications.IRResponseReader(communications, 0x28).ReadResponse());

                return (response.GetResponseStream().ReadByte() == (int)ProgramResponse.Success);
            }
            catch (TimeoutException) { return false; }
        }
    }
}
