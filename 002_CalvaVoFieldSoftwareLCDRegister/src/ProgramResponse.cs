/*
 * Status codes returned by each Set command and checked by the wake-up sender.
 */
namespace CalvaVo.FieldSoftware.LCDRegister
{
    public enum ProgramResponse : int
    {
        Success = 0x06,
        ChecksumFailure = 0x62,
        CommandLocked = 0x0a,
    }
}
