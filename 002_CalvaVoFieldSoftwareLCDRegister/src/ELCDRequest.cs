/*
 * Fixes the values 0x82 and 0x28 passed to IRRequest for every register request.
 */
namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class ELCDRequest : Communications.IRRequest
    {
        public ELCDRequest(Communications.IRawCommunications communications)
            : base(communications, 0x82, 0x28)
        { }
    }
}
