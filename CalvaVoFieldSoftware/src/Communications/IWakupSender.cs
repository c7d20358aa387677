namespace CalvaVo.FieldSoftware.Communications
{
    public interface IWakupSender
    {
        /// <summary>
        /// Wakes the device on the link; false when it does not answer.
        /// </summary>
        bool Wakeup(IRawCommunications communications);
    }
}
