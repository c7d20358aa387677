namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// A link to a device that sleeps: the wake-up sender wakes it before an exchange when the
    /// link is new or has been idle for longer than WakeupDelay milliseconds.
    /// </summary>
    public interface ISuspendedCommunications : IRawCommunications
    {
        IWakupSender WakeupSender { set; }

        int WakeupDelay { set; }
    }
}
