/*
 * Encoder type codes; each keeps bit 0 clear for the lock flag.
 */
namespace CalvaVo.FieldSoftware.LCDEncoder
{
    public enum LCD420EncoderTypes : byte
    {
        LCDEncoder = 0x00,
        LCDEncoderWith420 = 0x40,
        LCDEncoderWith420Scaled = 0x80
    }
}
