namespace CalvaVo.FieldSoftware.LCDEncoder
{
    /// <summary>
    /// This enum defines the recognized set of responses from a program command.
    /// </summary>
    public enum ProgramResponse
    {
        /// <summary>
        /// This command was successful.
        /// </summary>
        Success = 0x06,
        /// <summary>
        /// This command failed due to a checksum problem.
        /// </summary>
        ChecksumFailure = 0x62,
        /// <summary>
        /// Command locked due to ten successive acknowledge errors.
        /// </summary>
        CommandLocked = 0x0A
    }
}
