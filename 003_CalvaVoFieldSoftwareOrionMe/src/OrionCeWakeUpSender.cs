/*
 * Wakes the device by writing the padding from AddPadding(0, 240) followed by 0x87, then waiting
 * for one response. A TimeoutException while reading that response returns false, and any other
 * exception propagates.
 */
namespace CalvaVo.FieldSoftware.OrionMe
{
    using System;
    using System.IO;

    using Communications;

    public class OrionCeWakeUpSender : IWakupSender
    {
        #region Public Methods and Operators

        public bool Wakeup(IRawCommunications communications)
        {
            var command = new MemoryStream();
            command.AddPadding(0, 240);
            command.WriteByte(0x87);
            communications.Write(command.ToArray());

            try
            {
                new OrionCeIRResponseReader(communications, 120, 0)
                    .ReadResponse();
                return true;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        #endregion
    }
}
